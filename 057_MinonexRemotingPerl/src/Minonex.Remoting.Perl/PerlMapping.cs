/*
 * Serializable call result: Number 0 means success, and Message holds the texts.
 */
using System;

namespace Minonex.Remoting.Perl
{
    [Serializable]
    public class PerlMapping
    {
        public int Number;
        public string[] Message;

        public PerlMapping()
        {
            Number = 0;
            Message = null;
        }
    }
}
