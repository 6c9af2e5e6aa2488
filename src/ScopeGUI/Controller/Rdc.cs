using System;

namespace ScopeGUI.Controller
{
    /// <summary>
    /// Preset type that contains duration/sampling and label
    /// </summary>
    public class Rdc : IEquatable<Rdc>
    {
        public Rdc(double rate, double duration)
        {
            this.rate = rate;
            this.duration = duration;
        }

        #region Properties

        public double Rate
        {
            get { return rate; }
        }

        public double Duration
        {
            get { return duration; }
        }

        #endregion

        #region Equality Operators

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
            if (obj.GetType() != typeof(Rdc))
            {
                return false;
            }

            // Check the properties
            return Equals((Rdc)obj);
        }

        public bool Equals(Rdc obj)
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

            // Check the properties - ignore the label is not relevant to indentity
            return obj.duration == duration && obj.rate == rate;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Duration is multiplied before mixing, so swapped values such as (2, 1000) and
                // (1000, 2) usually hash differently. Both instances are unequal anyway.
                return (duration.GetHashCode() * 397) ^ rate.GetHashCode();
            }
        }

        public static bool operator ==(Rdc left, Rdc right)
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

        public static bool operator !=(Rdc left, Rdc right)
        {
            bool returnVal = true;

            //If they are of same reference type - set to false
            if (ReferenceEquals(left, right))
            {
                // This mirrors ==. Two nulls give false, and a null left with a non-null right
                // keeps the initial true.
                returnVal = false;
            }
            //If one of them is not null - otherwise they are already marked as equal - Forcing the second object parameter to check
            else if (!ReferenceEquals(left, null))
            {
                returnVal = !left.Equals(right);
            }

            return returnVal;
        }

        #endregion

        #region Fields

        private readonly double duration;
        private readonly double rate;

        #endregion
    }
}
