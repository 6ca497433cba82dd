/*
 * Exception that carries the index at which a math expression failed, and puts that index at the
 * front of its message.
 */
using System;

namespace MathEvaluation
{
    [Serializable]
    class MathExpressionException : Exception
    {
        private int position;

        internal MathExpressionException(string message, int position) :
            base("Math expression error at " + position + "\r\n" + message)
        {
            this.position = position;
        }

        internal int Position
        {
            get { return position; }
        }
    }

}
