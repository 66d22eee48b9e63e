/*
 * Wraps a nested enum of message kinds.
 */
namespace TalroFen
{
    public class GenericEnums
    {
        public enum MessageType
        {
            Error = 0,
            Success = 1,
            Info = 2,
            Warning = 3,
            Execption = 4,
            /// <summary>
            /// The aliases reuse existing values, so Exception and Execption both equal 4.
            /// </summary>
            error = Error,
            success = Success,
            Exception = Execption
        }
        public GenericEnums()
        {
        }
    }
}
