/*
 * Pairs a current float value with its maximum; Man uses it for health.
 */
namespace TimeShooter
{
    public class Param
    {
        public Param(float value, float maxValue)
        {
            Value = value;
            MaxValue = maxValue;
        }

        public float Value;

        public float MaxValue;
    }
}
