/*
 * Drives one axis of a servo controller back and forth between PointA and PointB. Prepare must
 * come first, because it binds the controller, the axis number, a logger and an optional JSON
 * config that the other methods use. Run pushes the parsed motion limits to the controller, then
 * blocks its thread while RunOnce repeats the A-then-B move. Each move waits for the axis to
 * settle and then sleeps for the set interval. Halt stops the axis and sets bHalted, which every
 * wait and step checks, so Run ends at its next checkpoint.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading;
using MYLibrary.Controls.PropertyGrid;
using DalviRel.I.Services.DomainServices;
using NLog;
using DalviRel.Servo;

namespace DalviRel.Plugins.Motion.SA_BackAndForth
{
    public partial class SA_BackAndForth : ISingleAxis
    {
        private IServoController servoController_;
        private int iAxis_;
        private IMotionRecordingService motionRecordingService_;

        private Config Config_ { get; set; }

        public string ClassGUID => "{8C297DA8-3702-4530-9D26-783E980378D9}";

        public string Name => "BackAndForth";

        public List<string> SpecifiedDeviceIDs { get; set; }

        private Logger Logger_;
        public bool Running { get; set; }
        /// <summary>
        /// Halt sets this flag and Run clears it. RunOnce and WaitStable read it to leave their
        /// loops early.
        /// </summary>
        private bool bHalted = false;
        /// <summary>
        /// Creates a default Config on first use, so callers never get null.
        /// </summary>
        private Config GetConfig()
        {
            if (Config_ == null)
            {
                Config_ = new Config();
            }
            return Config_;
        }
        /// <summary>
        /// Serializes the current Config_. It gives the text "null" if no config has been loaded or
        /// created yet.
        /// </summary>
        public string GetConfigJson()
        {
            return JsonConvert.SerializeObject(Config_);
        }
        public object ExportRuntimeView()
        {
            var helper = new PropertyGridHelper(GetConfig(), Name, "Config");
            return helper.GeneratePropertyGrid();
        }


        /// <summary>
        /// The logger is named from the controller description and the axis, so axis 2 logs as
        /// "&lt;Description&gt;-2". A null or empty sConfig keeps whatever Config_ already holds.
        /// </summary>
        public void Prepare(IServoController servoController, int iAxis, string sConfig, IMotionRecordingService motionRecordingService)
        {
            servoController_ = servoController;
            Device = servoController_;
            iAxis_ = iAxis;
            Logger_ = LogManager.GetLogger(string.Format("{0}-{1}", servoController_.Description, iAxis_));
            if (!string.IsNullOrEmpty(sConfig))
            {
                Config_ = JsonConvert.DeserializeObject<Config>(sConfig);
                Logger_.Info("Motion Init: " + sConfig);
            }

            motionRecordingService_ = motionRecordingService;
        }

        /// <summary>
        /// Passes four one-element lists: this plugin's GUID, the controller's InstanceID, the axis
        /// number as text and the config JSON.
        /// </summary>
        public void Record()
        {
            var _Modules = new List<string>()
            {
                ClassGUID
            };

            // Device - Based on Device ID
            var _Devices = new List<string>()
            {
                servoController_.InstanceID
            };

            var _AxisNumbers = new List<string>()
            {
                iAxis_.ToString()
            };

            var _Parameters = new List<string>()
            {
                GetConfigJson()
            };
            motionRecordingService_.Record(_Modules, _Devices, _AxisNumbers, _Parameters);
        }
        public void Run()
        {
            bHalted = false;
            Running = true;
            // Calling GetConfig here guarantees Config_ is non-null, which the later direct uses
            // of Config_ rely on.
            if (double.TryParse(GetConfig().Velocity, out double _dV))
            {
                servoController_.AxisSetVelocity(iAxis_, _dV);
                Logger_.Info(string.Format("Vel: {0}", _dV));
            }
            if (double.TryParse(Config_.Acc, out double _dA))
            {
                servoController_.AxisSetAcceleration(iAxis_, _dA);
                Logger_.Info(string.Format("Acc: {0}", _dA));
            }
            if (double.TryParse(Config_.Dec, out double _dD))
            {
                servoController_.AxisSetDeceleration(iAxis_, _dD);
                Logger_.Info(string.Format("Dec: {0}", _dD));
            }
            if (double.TryParse(Config_.Jerk, out double _dJ))
            {
                servoController_.AxisSetJerk(iAxis_, _dJ);
                Logger_.Info(string.Format("Jerk: {0}", _dJ));
            }
            if (double.TryParse(Config_.KillDec, out double _dKD))
            {
                servoController_.AxisSetKillDeceleration(iAxis_, _dKD);
                Logger_.Info(string.Format("KillDec: {0}", _dKD));
            }
            // With CycleTime 0 the loop has no bound and ends only when RunOnce reports a halt.
            if (Config_.CycleTime == 0)
            {
                for (int i = 0; ; i++)
                {
                    if (!RunOnce(i))
                    {
                        break;
                    }
                }
            }
            else
            {
                for (int j = 0; j < Config_.CycleTime; j++)
                {
                    if (!RunOnce(j))
                    {
                        break;
                    }
                }
            }
            Running = false;
        }

        /// <summary>
        /// Returns false as soon as a halt is seen at any of its checks. Argument i is used only in
        /// log messages.
        /// </summary>
        private bool RunOnce(int i)
        {
            servoController_.AxisToPoint(Config_.Mode, iAxis_, Config_.PointA);
            Logger_.Info(string.Format("Cycle {0} Mode {1} To: {2}", i, Config_.Mode, Config_.PointA));
            // WaitStable also returns when halted, so the check that follows decides whether the
            // move really finished.
            WaitStable();
            if (bHalted)
            {
                return false;
            }
            else
            {
                Thread.Sleep(Config_.IntervalInMS);
                Logger_.Info(string.Format("Cycle {0} Mode {1} To: {2}. Done", i, Config_.Mode, Config_.PointA));
            }
            // Catches a Halt that arrived during the sleep, before the move to PointB is started.
            if (bHalted)
            {
                return false;
            }
            servoController_.AxisToPoint(Config_.Mode, iAxis_, Config_.PointB);
            Logger_.Info(string.Format("Cycle {0} Mode {1} To: {2}", i, Config_.Mode, Config_.PointB));
            WaitStable();
            if (bHalted)
            {
                return false;
            }
            else
            {
                Thread.Sleep(Config_.IntervalInMS);
                Logger_.Info(string.Format("Cycle {0} Mode {1} To: {2}. Done", i, Config_.Mode, Config_.PointB));
                // A Halt during the final sleep still stops the next cycle.
                return !bHalted;
            }
        }

        /// <summary>
        /// Polls the axis every 10 ms. A halt ends the wait even if the axis never becomes stable.
        /// </summary>
        private void WaitStable()
        {
            while (!bHalted && !servoController_.AxisIsStable(iAxis_))
            {
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Sends the halt to the controller, then sets the flag. A running loop sees the flag at
        /// its next check.
        /// </summary>
        public void Halt()
        {
            servoController_.AxisHalt(iAxis_);
            bHalted = true;
            Logger_.Info("Motion Halted");
        }

        public string Description { get; set; }
        public string InstanceID { get; private set; }
        public bool InRecording { get; set; }

        public DalviRel.Interfaces.IDevice Device { get; set; }

        public void SetInstanceID(string sInstanceID)
        {
            InstanceID = sInstanceID;
        }

        /// <summary>
        /// Copies the config through a JSON round trip, so the clone gets its own Config object.
        /// The controller, axis and InstanceID are not copied, so the clone still needs Prepare.
        /// </summary>
        public K Clone<K>() where K : I.Interfaces.IPlugin
        {
            var _Clone = new SA_BackAndForth();
            if (Config_ != null)
            {
                _Clone.Config_ = JsonConvert.DeserializeObject<Config>(GetConfigJson());
            }
            return (K)(object)_Clone;
        }

        /// <summary>
        /// Returns a fresh plugin with no config; GetConfig will give it defaults.
        /// </summary>
        public K NewInstance<K>() where K : I.Interfaces.IPlugin
        {
            return (K)(object)new SA_BackAndForth();
        }
    }
}
