namespace PelroTo
{
    /// <summary>
    /// Receiver of animation cues (an entity or its current FSM state).
    /// </summary>
    public interface IAnimEventInterface
    {
        void OnAnimEvent_ActionBegin();
        void OnAnimEvent_ActionEnd();
        void OnAnimEvent_Hit(int index);
        void OnAnimEvent_Missile(int index);
        void OnAnimEvent_BladeBegin();
        void OnAnimEvent_BladeEnd();
        void OnAnimEvent_PlaySFX(string name);
        void OnAnimEvent_FootStep();
        void OnAnimEvent_Command(string cmd);
        void OnAnimEvent_CameraShake(int shakeId);
        void OnAnimEvent_CameraZoom(int zoomId);
        void HandleAnimEvent();
    }
}
