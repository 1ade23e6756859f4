/*
 * Carries the outcome of an asynchronous call to a callback. The generic form holds a value or an
 * exception, and the non-generic form holds only an exception. HasError depends on Error alone, so
 * a generic result with a default Result and a null Error counts as success.
 */
using System;
using System.Globalization;

namespace Caltafen.uReset.Mobile.Reset
{
    public class AsyncResult<T>
    {
        public AsyncResult()
        {
        }

        public AsyncResult(T result)
        {
            Result = result;
        }

        public AsyncResult(Exception error)
        {
            Error = error;
        }

        public T Result { get; set; }

        public Exception Error { get; set; }

        public bool HasError
        {
            get { return Error != null; }
        }

        public override string ToString()
        {
            if (!HasError)
            {
                return "Async operation was successful";
            }

            // GetBaseException follows InnerException down to the innermost exception, so a
            // wrapped fault reports its root message.
            return string.Format(CultureInfo.InvariantCulture, "Async operation has errors: '{0}'", Error.GetBaseException().Message);
        }
    }

    public class AsyncResult
    {
        public AsyncResult()
        {

        }

        public AsyncResult(Exception error)
        {
            Error = error;
        }

        public Exception Error { get; set; }

        public bool HasError
        {
            get { return Error != null; }
        }

        public override string ToString()
        {
            if (!HasError)
            {
                return "Async operation was successful";
            }

            return string.Format(CultureInfo.InvariantCulture, "Async operation has error: '{0}'", Error.GetBaseException().Message);
        }
    }
}
