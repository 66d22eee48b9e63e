/*
 * Returns fixed status strings. Each one starts with a space, except Ok and the overload that
 * takes a message.
 */
namespace TalroFen
{
    public static class GenericMessages
    {

        public static string Add() {
            return " Record Added Successfully..!";
        }
        public static string Update() {
            return " Record Successfully Updated..!";
        }
        public static string Delete() {
            return " Record Successfully Deleted..!";
        }
        public static string Error() {
            return " Error Occured..!";
        }

        /// <summary>
        /// Returns msg unchanged, so a null argument comes back as null.
        /// </summary>
        public static string Error(string msg) {
            return msg;
        }
        public static string Ok()
        {
            return "OK";
        }
    }
}
