/*
 * Declares an empty public class with no members or behaviour.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Oms
{
    public class GpDispatchViewModel
    {
    }
}
