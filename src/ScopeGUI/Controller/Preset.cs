using System;

namespace ScopeGUI.Controller
{
    /// <summary>
    /// Preset type that contains duration, sampling and label
    /// </summary>
    public class Preset
    {
        public Preset(string label, double rate, double duration, bool isUserSet)
        {
            this.label = label;
            this.rate = rate;
            this.duration = duration;
            this.isUserSet = isUserSet;
        }


        public string Label
        {
            get { return label; }
        }

        public double Rate
        {
            get { return rate; }
        }

        public double Duration
        {
            get { return duration; }
        }

        public bool IsUserSet
        {
            get { return isUserSet; }
        }

        public override bool Equals(object obj)
        {
            //If it is null or wrong obj.type then return false
            if (obj == null)
            {
                return false;
            }

            //If it is the same reference this return true
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // If it is the wrong type then return false
            if (obj.GetType() != typeof(Preset))
            {
                return false;
            }

            // Check the properties
            return Equals((Preset)obj);
        }

        public bool Equals(Preset obj)
        {
            // If object is null then return false = we already know it is not this reference
            if (obj == null)
            {
                return false;
            }

            //If it is the same reference this return true
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Check the properties
            return obj.duration == duration && obj.rate == rate && Equals(obj.label, label);
        }

        public override int GetHashCode()
        {
            // Hashes the same three fields that Equals compares, so equal presets get the same
            // hash. Unchecked lets the multiply by 397 wrap instead of throwing on overflow.
            unchecked
            {
                var hashCode = duration.GetHashCode();
                hashCode = (hashCode * 397) ^ rate.GetHashCode();
                // A null label hashes as 0, which matches Equals treating two null labels as
                // equal.
                hashCode = (hashCode * 397) ^ (label != null ? label.GetHashCode() : 0);
                return hashCode;
            }
        }

        public static bool operator ==(Preset left, Preset right)
        {
            bool returnVal = false;

            //If they are of same reference type
            if (ReferenceEquals(left, right))
            {
                returnVal = true;
            }
            //If one of them is not null - otherwise they are already marked as equal - Forcing the second object parameter to check
            else if (!ReferenceEquals(left, null))
            {
                returnVal = left.Equals(right);
            }

            return returnVal;
        }

        public static bool operator !=(Preset left, Preset right)
        {
            bool returnVal = true;

            //If they are of same reference type - set to false
            if (ReferenceEquals(left, right))
            {
                returnVal = false;
            }
            //If one of them is not null - otherwise they are already marked as equal - Forcing the second object parameter to check
            else if (!ReferenceEquals(left, null))
            {
                returnVal = !left.Equals(right);
            }

            return returnVal;
        }

        #region Fields

        private readonly string label;
        private readonly double duration;
        private readonly bool isUserSet;
        private readonly double rate;

        #endregion
    }
}
