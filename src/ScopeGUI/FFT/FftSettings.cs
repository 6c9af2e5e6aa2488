/*
 * Holds the FFT start index, point count and display mode, with value equality over all three
 * properties and a copy constructor that falls back to defaults.
 */
namespace ScopeGUI
{
    public class FftSettings
    {
        public FftSettings(int startingPoint, int numberOfPoints, FftDisplayMode fftDisplayMode)
        {
            this.StartingPoint = startingPoint;
            this.NumberOfPoints = numberOfPoints;
            this.FftDisplayMode = fftDisplayMode;
        }

        /// <summary>
        /// A null source gives the constants' starting point and point count, with linear display.
        /// </summary>
        public FftSettings(FftSettings fftSettings)
        {
            if (!ReferenceEquals(fftSettings, null))
            {
                this.StartingPoint = fftSettings.StartingPoint;
                this.NumberOfPoints = fftSettings.NumberOfPoints;
                this.FftDisplayMode = fftSettings.FftDisplayMode;
            }
            else
            {
                this.StartingPoint = Architecture.Constants.FFT_STARTING_POINT;
                this.NumberOfPoints = Architecture.Constants.FFT_NUMBER_POINT;
                this.FftDisplayMode = FftDisplayMode.Linear;
            }
        }

        public int StartingPoint
        {
            get;
            set;
        }

        public int NumberOfPoints
        {
            get;
            set;
        }

        public FftDisplayMode FftDisplayMode
        {
            get;
            set;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact type, so an instance of a derived class never equals a
            // FftSettings.
            if (obj.GetType() != typeof(FftSettings))
            {
                return false;
            }

            return Equals((FftSettings)obj);
        }

        public bool Equals(FftSettings obj)
        {
            if (ReferenceEquals(obj, null))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj.FftDisplayMode == this.FftDisplayMode && obj.StartingPoint == this.StartingPoint && obj.NumberOfPoints == this.NumberOfPoints;
        }


        /// <summary>
        /// Two nulls are equal. A null left with a non-null right is unequal, and a non-null left
        /// defers to Equals, which returns false for a null right.
        /// </summary>
        public static bool operator ==(FftSettings left, FftSettings right)
        {
            bool isEqual = false;
            if (ReferenceEquals(left, right))
            {
                isEqual = true;
            }
            else if (!ReferenceEquals(left, null))
            {
                isEqual = left.Equals(right);
            }

            return isEqual;
        }

        public static bool operator !=(FftSettings left, FftSettings right)
        {
            bool isUnEqual = true;
            if (ReferenceEquals(left, right))
            {
                isUnEqual = false;
            }
            else if (!ReferenceEquals(left, null))
            {
                isUnEqual = !left.Equals(right);
            }

            return isUnEqual;
        }



        /// <summary>
        /// Combines the same three properties that Equals compares, so equal settings always hash
        /// alike.
        /// </summary>
        public override int GetHashCode()
        {
            return (((this.StartingPoint * 397) ^ this.NumberOfPoints) * 397) ^ this.FftDisplayMode.GetHashCode();
        }
    }
}
