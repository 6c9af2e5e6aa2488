/*
 * Computes a discrete derivative of y over x from a dictionary of points, pairing each point with
 * the next one in the dictionary's enumeration order.
 */
namespace ScopeGUI
{
    using System.Collections.Generic;

    public class DyDt
    {
        public Dictionary<double, double> CalcDyDt(Dictionary<double, double> data)
        {
            Dictionary<double, double> dic=new Dictionary<double, double>();

            Dictionary<double, double>.KeyCollection keyColl = data.Keys;
            Dictionary<double, double>.ValueCollection valueColl = data.Values;

            double[] keys = new double[data.Count];
            double[] values = new double[data.Count];

            keyColl.CopyTo(keys, 0);
            valueColl.CopyTo(values, 0);

            for (int i = 0; i < keys.Length; i++)
            {
                double dyDt = 0;

                if (i < keys.Length-1 )
                {

                    // Slope to the next point, stored under the earlier key. The last point gets
                    // no entry, so n points give n-1 results, and empty or single-point input
                    // gives an empty dictionary. Example: (0,1) then (2,5) gives (1-5)/(0-2) = 2
                    // at key 0.
                    dyDt = (values[i] - values[i + 1]) / (keys[i] - keys[i + 1]);
                    dic.Add(keys[i], dyDt);
                                       
                }


            }
            return dic;
        }

    }
}
