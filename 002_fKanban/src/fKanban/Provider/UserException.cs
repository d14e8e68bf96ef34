using System;

namespace fKanban.Provider
{
    public class UserException : Exception
    {
        private string _message;

        /// <summary>
        /// Hides Exception.Message, so reads through an Exception reference return the default
        /// text.
        /// </summary>
        public new string Message
        {
            get { return this._message; }
            set { this._message = value; }
        }

        public UserException(string message)
        {
            this.Message = message;
        }
    }
}
