using System;

namespace fKanban.Provider
{
    public class UserException : Exception
    {
        private string _message;

        /// <summary>
        /// Hides Exception.Message; the constructor also hands the text to the base class, so
        /// reads through an Exception reference return it too.
        /// </summary>
        public new string Message
        {
            get { return this._message; }
            set { this._message = value; }
        }

        public UserException(string message) : base(message)
        {
            this.Message = message;
        }
    }
}
