/*
 * An exception for a module used before initialization, whose ToString puts a fixed prefix before
 * Message.
 */
using System;

namespace Talmenix.ParentCenter.Core
{
    public class UnInitializedException:Exception
    {
        public UnInitializedException(string message):base(message)
        {
        }

        public override string ToString()
        {
            return "The Module you trying to used are not initialize!:" + Message;
        }
    }
}
