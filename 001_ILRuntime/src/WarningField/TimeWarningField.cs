/*
 * Destroys the field once remainTime drops below zero, counting down unscaled frame time; it
 * starts at 10 s until exitTime is assigned.
 */
namespace WarningField
{
    public class TimeWarningField : WarningField
    {
        private float remainTime = 10f;
        protected override void SetRemainTime(float remainTime)
        {
            this.remainTime = remainTime;
        }

        protected override void OnUpdate(float time)
        {
            remainTime -= time;
            if (remainTime < 0.0f)
            {
                DestoryField();
            }
        }
    }
}
