/*
 * A pickup placed on the map as a sensor field. Once started, it monitors objects that enter it
 * and ignores anything that is not a BacktimeMan. The first BacktimeMan to enter gets the bonus
 * through its BonusUp event, and the pickup then removes itself from the place and disposes
 * itself.
 */
namespace TimeShooter.WorldScene.MapObjects
{
    using System.Collections.Generic;

    using TimeShooter.WorldScene.Units;

    using QuadEngine;

    using QuadEngineLib.Physics;

    public class Bonus : SensorField
    {
        public string Name;

        public Bonus(string spriteName, Vec2f pos)
            : base(spriteName, pos, 0F, 0.2F)
        {
            Name = spriteName;
        }

        public override void Start()
        {
            base.Start();
            SetObjectsMonitoring();
            EnterObject += OnEnterObject;
        }

        protected virtual void OnEnterObject(SensorFieldEventArgs args)
        {
            var bm = args.Object as BacktimeMan;
            if (bm == null)
            {
                return;
            }

            SetBonus(bm);
            Place.RemoveObject(this);
            Dispose();
        }

        protected override void OnCollide(List<CollideInfo> contacts)
        {
            base.OnCollide(contacts);
        }

        /// <summary>
        /// Subclasses can override this to apply the bonus directly; the default only raises the
        /// man's BonusUp event.
        /// </summary>
        protected virtual void SetBonus(BacktimeMan man)
        {
            man.SetBonus(this);
        }
    }
}
