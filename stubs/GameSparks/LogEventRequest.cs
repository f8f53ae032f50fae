/*
 * Stands in for the game's back end and its client SDK: a request that raises a named event on
 * the back end with string attributes and hands its answer to a callback (here synchronously).
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    public class LogEventRequest
    {
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>();
        private string eventKey;

        public LogEventRequest SetEventKey(string eventKey)
        {
            this.eventKey = eventKey;
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, string value)
        {
            attributes[key] = value;
            return this;
        }

        public void Send(Action<LogEventResponse> onResponse)
        {
            LogEventResponse response = BackEnd.Handle(eventKey, attributes);
            if (onResponse != null)
            {
                onResponse(response);
            }
        }
    }
}
