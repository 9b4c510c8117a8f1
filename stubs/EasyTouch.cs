// Stand-in for EasyTouch: the touch start and touch up events, raised by the host for each press.
namespace HedgehogTeam.EasyTouch
{
    public class Gesture { }

    public static class EasyTouch
    {
        public delegate void TouchHandler(Gesture gesture);

        public static event TouchHandler On_TouchStart;
        public static event TouchHandler On_TouchUp;

        static EasyTouch()
        {
            UnityEngine.Engine.onReset += () => On_TouchStart = On_TouchUp = null;
        }

        /// <summary>One touch: its start, then its end.</summary>
        public static void Touch()
        {
            var gesture = new Gesture();
            On_TouchStart?.Invoke(gesture);
            On_TouchUp?.Invoke(gesture);
        }
    }
}
