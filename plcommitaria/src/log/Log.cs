/*
 * Static debug-logging entry points called by the HTTP code; both bodies are empty, so calls
 * produce no output.
 */
using System;

namespace pl.com.mitaria.log
{
    public static class Log
    {
        public static void Debug(string message)
        {
        }
        public static void DebugFormat(string message, params Object[] args)
        {

        }
    }
}
