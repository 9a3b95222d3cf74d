/*
 * A plain holder that pairs a content string with a dubbing string and has no logic.
 */
using System;
using UnityEngine;
using LocalUtils;
using ProtoTest;

namespace LocalUtils
{
    public sealed class SayContent
    {
        public string content;
        public String dubbing;

        public SayContent()
        {
        }
    }
}
