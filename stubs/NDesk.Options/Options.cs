// Stand-in for NDesk.Options, which no package registry serves: the members that eView calls,
// handing the parsing on to Mono.Options (the same parser's served successor).
using System;
using System.Collections;
using System.Collections.Generic;

namespace NDesk.Options
{
    public class OptionException : Exception
    {
        public OptionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class OptionSet : IEnumerable
    {
        private Mono.Options.OptionSet _options = new Mono.Options.OptionSet();

        public void Add(string prototype, Action<string> action)
        {
            _options.Add(prototype, action);
        }

        /// <summary>
        /// Runs the actions of the options found and returns the arguments that are not options.
        /// </summary>
        public List<string> Parse(IEnumerable<string> arguments)
        {
            try
            {
                return _options.Parse(arguments);
            }
            catch (Mono.Options.OptionException e)
            {
                throw new OptionException(e.Message, e);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _options.GetEnumerator();
        }
    }
}
