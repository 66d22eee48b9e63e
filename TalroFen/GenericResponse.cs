/*
 * Carries a result object together with a message, its type and two flags.
 */
namespace TalroFen
{
    public class GenericResponse
    {
        public GenericResponse()
        { }
        public object GenericObject;
        public GenericEnums.MessageType TypeOfMessage;
        public string Message;
        /// <summary>
        /// Both flags start true, and TypeOfMessage defaults to Error, whose value is 0.
        /// </summary>
        public bool IsSuccessfullyExecuted = true;
        public bool IsValid= true;
    }
}
