/*
 * Stands in for the game's back end and its client SDK: the answer to a LogEventRequest, either
 * errors (a reason per key) or the data the back end's script returned.
 */
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class LogEventResponse
    {
        public LogEventResponse(GSData scriptData, GSData errors)
        {
            ScriptData = scriptData;
            Errors = errors;
        }

        public bool HasErrors
        {
            get { return Errors != null; }
        }

        public GSData Errors { get; private set; }

        public GSData ScriptData { get; private set; }
    }
}
