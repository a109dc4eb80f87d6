/*
 * Adds up elapsed time and runs an action once the target is reached; Wait keeps invoking it on
 * every later call, so the owner must drop the waiter once IsFinished is true.
 */
using System;

namespace QuadEngineLib
{
    public class QuadLibWaiter
    {
        private float NeedWaiting;
        private float NowWaiting;
        public Boolean IsFinished => NowWaiting >= NeedWaiting;
        Action DoAction;
        public QuadLibWaiter(float seconds, Action doAction)
        {
            this.NeedWaiting = seconds;
            this.NowWaiting = 0.0f;
            this.DoAction = doAction;            
        }
        public void Wait(float dt)
        {
            // With seconds at 0.05 and dt at 0.02, the action first runs on the third call.
            NowWaiting += dt;
            if(IsFinished)
            {
                DoAction?.Invoke();
            }
        }
    }
}
