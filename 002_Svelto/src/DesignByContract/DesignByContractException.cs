/*
 * Defines the exception types thrown when a design-by-contract check fails.
 * DesignByContractException derives from ApplicationException and is the shared base, so one catch
 * handles every contract failure. AssertionException, InvariantException, PostconditionException
 * and PreconditionException mark which kind of check failed, and each forwards its message and
 * inner exception unchanged to the base.
 */
using System;

namespace DesignByContract
{
    public class DesignByContractException : ApplicationException
    {
        /// <summary>
        /// The base constructors are protected, so only a subclass can be created and thrown, never
        /// the base itself.
        /// </summary>
        protected DesignByContractException()
        {
        }

        protected DesignByContractException(string message) : base(message)
        {
        }

        protected DesignByContractException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public class AssertionException : DesignByContractException
    {
        public AssertionException()
        {
        }

        public AssertionException(string message) : base(message)
        {
        }

        public AssertionException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public class InvariantException : DesignByContractException
    {
        public InvariantException()
        {
        }

        public InvariantException(string message) : base(message)
        {
        }

        public InvariantException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public class PostconditionException : DesignByContractException
    {
        public PostconditionException()
        {
        }

        public PostconditionException(string message) : base(message)
        {
        }

        public PostconditionException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public class PreconditionException : DesignByContractException
    {
        public PreconditionException()
        {
        }

        public PreconditionException(string message) : base(message)
        {
        }

        public PreconditionException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
