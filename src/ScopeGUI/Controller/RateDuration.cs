using System;

namespace ScopeGUI.Controller
{
    /// <summary>
    /// Preset type that contains duration/sampling and label
    /// </summary>
    public class RateDuration
    {
        /// <summary>
        /// Description stays null when this constructor is used.
        /// </summary>
        public RateDuration(string label, double value)
        {
            this.label = label;
            this.value = value;
        }

        public RateDuration(string label, double value, string description)
        {
            this.label = label;
            this.value = value;
            this.description = description;
        }

        #region Properties

        public double Value
        {
            get { return value; }
        }

        public string Label
        {
            get { return label; }
        }

        public string Description
        {
            get { return description; }
        }

        #endregion

        #region Equality Operators

        /// <summary>
        /// obj is typed object, so obj == null compares references and does not reach the
        /// overloaded operator.
        /// </summary>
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
            if (obj.GetType() != typeof(RateDuration))
            {
                // The type must match exactly: an instance of a derived type is never equal to a
                // RateDuration.
                return false;
            }

            // Check the properties
            return Equals((RateDuration)obj);
        }

        /// <summary>
        /// Equality uses Value only; Label and Description are ignored, so ("1 ms", 0.001) equals
        /// ("fast", 0.001). Values compare exactly, so an instance whose Value is NaN equals only
        /// itself.
        /// </summary>
        public bool Equals(RateDuration obj)
        {
            // If object is null then return false = we already know it is not this reference
            if (obj == null)
            {
                // obj == null here goes through the overloaded operator. For a non-null obj it
                // calls back into this method once with null, and that call stops at this check.
                return false;
            }

            //If it is the same reference this return true
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Check the properties - ignore the label is not relevant to indentity
            return obj.value == value;
        }


        /// <summary>
        /// Hashed on Value alone, matching Equals, so equal instances always share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return value.GetHashCode();
            }
        }
        

        /// <summary>
        /// Two nulls give true; a null left with a non-null right gives false.
        /// </summary>
        public static bool operator ==(RateDuration left, RateDuration right)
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

        public static bool operator !=(RateDuration left, RateDuration right)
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

        #endregion

        #region Fields

        private readonly string description;
        private readonly string label;
        private readonly double value;

        #endregion
    }
}
