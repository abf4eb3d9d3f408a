namespace PelroTo
{
    /// <summary>
    /// Turns queued actions into control commands: Translate returns true when the action is done
    /// at once; StateChange hears every change of an action's state.
    /// </summary>
    public interface IActionCmdTranslator
    {
        void ActionCmd_StateChange(ActionCmd action, ActionCmdState state);
        bool ActionCmd_Translate(ActionCmd action, CtrCmd cmd);
    }
}
