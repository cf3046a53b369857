using System;
using System.Text;

namespace org.torletix.controls.helper
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// The message of the exception followed by the message of each inner exception.
        /// </summary>
        public static string FullMessage(this Exception ex)
        {
            var message = new StringBuilder(ex.Message);
            for (var inner = ex.InnerException; inner != null; inner = inner.InnerException)
            {
                message.Append(" ").Append(inner.Message);
            }
            return message.ToString();
        }
    }
}
