/*
 * Holds the settings for moving one servo axis back and forth between two points. Each property
 * stores its value through UpdateProperty from BindableBase and carries an Order attribute,
 * numbered from 15 to 114 in declaration order. The motion plugin reads these settings from JSON
 * and shows them in a property grid.
 */
using MYLibrary.Bindings;
using MYLibrary.DataAnnotations_Shared;

namespace DalviRel.Plugins.Motion
{
    public class Config : BindableBase
    {
        DalviRel.Servo.EnumMovingMode Mode_;
        [Order(15)]
        public DalviRel.Servo.EnumMovingMode Mode
        {
            get { return Mode_; }
            set { UpdateProperty(ref Mode_, value); }
        }

        /// <summary>
        /// The motion limits (Velocity, Acc, Dec, Jerk, KillDec) are kept as text. Run parses each
        /// one with double.TryParse and sends only the values that parse, so an empty or
        /// non-numeric entry leaves the controller's current setting as it is.
        /// </summary>
        string Velocity_;
        [Order(26)]
        public string Velocity
        {
            get { return Velocity_; }
            set { UpdateProperty(ref Velocity_, value); }
        }

        string Acc_;
        [Order(37)]
        public string Acc
        {
            get { return Acc_; }
            set { UpdateProperty(ref Acc_, value); }
        }

        string Dec_;
        [Order(48)]
        public string Dec
        {
            get { return Dec_; }
            set { UpdateProperty(ref Dec_, value); }
        }

        string Jerk_;
        [Order(59)]
        public string Jerk
        {
            get { return Jerk_; }
            set { UpdateProperty(ref Jerk_, value); }
        }

        string KillDec_;
        [Order(70)]
        public string KillDec
        {
            get { return KillDec_; }
            set { UpdateProperty(ref KillDec_, value); }
        }

        double PointA_;
        [Order(81)]
        public double PointA
        {
            get { return PointA_; }
            set { UpdateProperty(ref PointA_, value); }
        }

        double PointB_;
        [Order(92)]
        public double PointB
        {
            get { return PointB_; }
            set { UpdateProperty(ref PointB_, value); }
        }

        /// <summary>
        /// Sets the number of A-then-B round trips. A value of 0, the default, repeats until Halt.
        /// A value of 3 visits each point three times, and a negative value runs no trips.
        /// </summary>
        int CycleTime_;
        [Order(103)]
        public int CycleTime
        {
            get { return CycleTime_; }
            set { UpdateProperty(ref CycleTime_, value); }
        }

        /// <summary>
        /// Sets the pause in milliseconds after each point is reached. Newtonsoft keeps this
        /// initializer when the JSON omits the property, so the pause stays at 100.
        /// </summary>
        int IntervalInMS_ = 100;
        [Order(114)]
        public int IntervalInMS
        {
            get { return IntervalInMS_; }
            set { UpdateProperty(ref IntervalInMS_, value); }
        }
    }
}
