// Stand-in for the host application's contracts (DalviRel, not to be had here): the members that the plug-in and a host call.
using System.Collections.Generic;
using DalviRel.I.Services.DomainServices;
using DalviRel.Servo;

namespace DalviRel.Interfaces
{
    public interface IDevice
    {
        string Description { get; }
        string InstanceID { get; }
    }
}

namespace DalviRel.Servo
{
    public enum EnumMovingMode { Absolute, Relative }

    public interface IServoController : Interfaces.IDevice
    {
        void AxisSetVelocity(int iAxis, double value);
        void AxisSetAcceleration(int iAxis, double value);
        void AxisSetDeceleration(int iAxis, double value);
        void AxisSetJerk(int iAxis, double value);
        void AxisSetKillDeceleration(int iAxis, double value);
        void AxisToPoint(EnumMovingMode mode, int iAxis, double point);
        void AxisHalt(int iAxis);
        bool AxisIsStable(int iAxis);
    }
}

namespace DalviRel.I.Interfaces
{
    public interface IPlugin
    {
        string Name { get; }
        K Clone<K>() where K : IPlugin;
        K NewInstance<K>() where K : IPlugin;
    }
}

namespace DalviRel.Plugins.Motion
{
    public interface ISingleAxis : I.Interfaces.IPlugin
    {
        void Prepare(IServoController servoController, int iAxis, string sConfig, IMotionRecordingService motionRecordingService);
        void Run();
        void Halt();
        void Record();
        object ExportRuntimeView();
        string GetConfigJson();
    }
}

namespace DalviRel.I.Services.DomainServices
{
    public interface IMotionRecordingService
    {
        void Record(List<string> modules, List<string> devices, List<string> axisNumbers, List<string> parameters);
    }
}
