/*
 * Declares BookTypeModel, a class with no members that GetAllBooksType returns as list items.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Global
{
    public class BookTypeModel
    {
    }
}
