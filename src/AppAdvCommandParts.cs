/*
 * Command handler whose CommandExecution ignores its data, command type and callback, so every
 * command routed here is a no-op.
 */
using UnityEngine;
using System.Collections.Generic;

namespace nortaRel
{
    public class AppAdvCommandParts : AppAdvCommandBase
    {
        public AppAdvCommandParts()
        {
        }

        public override void CommandExecution(Dictionary<string, string> data, string command_type, AppAdvCommandBase.OnCommandExecutionEnded end_delegate)
        {
        }
    }
}
