/*
 * Declares an empty public class holding no fields or methods.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.User
{
    public class UserCityModel
    {
    }
}
