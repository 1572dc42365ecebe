// Stand-in for the MGC65 servo controller (a device, not to be had here): keeps every command it gets and moves each axis in simulated time.
using System;
using System.Collections.Generic;

namespace DalviRel.Servo
{
    public class SimulatedServoController : IServoController
    {
        private class Axis
        {
            public double Position, Velocity;
            public DateTime End;
        }

        private readonly Dictionary<int, Axis> axes_ = new Dictionary<int, Axis>();

        public SimulatedServoController(string description, string instanceID)
        {
            Description = description;
            InstanceID = instanceID;
        }

        public string Description { get; }
        public string InstanceID { get; }
        public List<string> Commands { get; } = new List<string>();

        public void AxisSetVelocity(int iAxis, double value) => Command("AxisSetVelocity", iAxis, value).Velocity = value;
        public void AxisSetAcceleration(int iAxis, double value) => Command("AxisSetAcceleration", iAxis, value);
        public void AxisSetDeceleration(int iAxis, double value) => Command("AxisSetDeceleration", iAxis, value);
        public void AxisSetJerk(int iAxis, double value) => Command("AxisSetJerk", iAxis, value);
        public void AxisSetKillDeceleration(int iAxis, double value) => Command("AxisSetKillDeceleration", iAxis, value);

        // Absolute goes to the point, Relative by it; the move lasts |distance| / velocity.
        public void AxisToPoint(EnumMovingMode mode, int iAxis, double point)
        {
            lock (axes_)
            {
                var _Axis = Command("AxisToPoint " + mode, iAxis, point);
                double _dDistance = mode == EnumMovingMode.Absolute ? point - _Axis.Position : point;
                _Axis.Position += _dDistance;
                _Axis.End = DateTime.UtcNow.AddSeconds(_Axis.Velocity > 0 ? Math.Abs(_dDistance) / _Axis.Velocity : 0);
            }
        }

        public void AxisHalt(int iAxis)
        {
            lock (axes_)
            {
                Command("AxisHalt", iAxis, null).End = DateTime.UtcNow;
            }
        }

        public bool AxisIsStable(int iAxis)
        {
            lock (axes_)
            {
                return !axes_.TryGetValue(iAxis, out Axis _Axis) || DateTime.UtcNow >= _Axis.End;
            }
        }

        private Axis Command(string sCommand, int iAxis, double? value)
        {
            lock (axes_)
            {
                Commands.Add(string.Format("{0} {1} {2}", sCommand, iAxis, value).TrimEnd());
                if (!axes_.TryGetValue(iAxis, out Axis _Axis))
                {
                    axes_[iAxis] = _Axis = new Axis();
                }
                return _Axis;
            }
        }
    }
}
