/*
 * Computes a power spectrum from the values of a sample dictionary. CalcFFT copies the values into
 * an array and drops the samples before StartingPoint. It then calls psd, which subtracts a
 * straight line from the samples and cuts them into half-overlapping segments of NumberOfPoints
 * samples. psd runs fft on each windowed segment and averages the squared magnitudes of the lower
 * half of the bins. fft reorders its arrays with Scramble before its radix-2 butterfly stages.
 * CalcFFT finally maps each bin frequency to its power and reports whether the result has a
 * nonzero frequency and power maximum.
 */
namespace ScopeGUI
{
    using System;
    using System.Collections.Generic;

    class FFT
    {
        /// <summary>
        /// These fields hold the input length, FFT size and display mode, and every CalcFFT call
        /// resets them from its input and FftSetting.
        /// </summary>
        private int iInSize = 0;
        private int iOutSize = 0;
        private bool m_logarithm = false;
        private const double M_PI_DFT = 3.14159265358979;
        /// <summary>
        /// Return codes of psd; CalcFFT reads the output arrays and not these codes.
        /// </summary>
        private const int PSD_FFTSIZE_ERROR = 1;
        private const int PSD_OK = 0;
        private const int PSD_WINTYPE_ERROR = 2;
        private FftSettings fftSetting;

        public FFT(FftSettings fftSettings)
        {
            this.fftSetting = fftSettings;
        }

        public FftSettings FftSetting
        {
            get { return fftSetting; }
            set { fftSetting = value; }
        }

        public bool CalcFFT(int nData, double maxX, double maxY, double dSampleRateInSecond, Dictionary<double, double> history_data_list, out Dictionary<double, double> out_data)
        {
            out_data = new Dictionary<double, double>();

            iOutSize = fftSetting.NumberOfPoints;
            m_logarithm = fftSetting.FftDisplayMode == FftDisplayMode.Logarithmic;
            iInSize = history_data_list.Count;

            double[] data_real = new double[iInSize];
            double[] psdData = new double[iOutSize / 2];
            double[] xfft = new double[iOutSize / 2];
            int count = 0;
 
            foreach (KeyValuePair<double, double> real in history_data_list)
            {
                data_real[count] = real.Value;
                count++;
            }

            // A StartingPoint outside 0 to count-1 falls back to 0, so the whole history is used.
            int temp_start = fftSetting.StartingPoint;

            if ((temp_start >= iInSize) || (temp_start < 0))
            {
                temp_start = 0;
            }

            // Shifts the kept samples to the front; Array.Copy handles the overlap. Example: 10
            // samples with start 3 move samples 3..9 to 0..6, and psd reads only those 7.
            Array.Copy(data_real, temp_start, data_real, 0, iInSize - temp_start);

            // From here the window is always rectangular, and the FFT size is NumberOfPoints.
            psd(data_real, dSampleRateInSecond, iInSize - temp_start, WindowType.WINDOW_CARBOX, iOutSize, psdData, xfft, m_logarithm);

            nData = iOutSize / 2;
            maxX = 0;
            maxY = double.NegativeInfinity;
            out_data.Clear();
            for (int i = 0; i < nData; i++)
            {
                if (xfft[i] > maxX)
                {
                    maxX = xfft[i];
                }

                if (psdData[i] > maxY)
                {
                    maxY = psdData[i];
                }

                // If psd returned early, every xfft entry is 0, so the keys collide and the last
                // power wins.
                if (!out_data.ContainsKey(xfft[i]))
                {
                    out_data.Add(xfft[i], psdData[i]);
                }
                else
                {
                    out_data[xfft[i]] = psdData[i];
                }
            }

            // Fails with an empty result when every frequency is 0 (for example, an unsupported
            // FFT size), when the peak power is exactly 0, or when it is negative infinity (log
            // mode with zero power).
            if (maxX == 0 || maxY == 0 || double.IsNegativeInfinity(maxY))
            {
                out_data.Clear();
                return false;
            }

            return true;
        }

        private int psd(double[] pdft_data, double dft_Ts, int n_DataSize, WindowType n_TypeWin, int n_FFTSize, double[] pdft_FFTData, double[] pdft_frq, bool logarithmic)///Visual is Logarithm in FFT (output Db/octave)
        {
            int i, j;
            double Sx, Sxx, Sxy, Sy, Syy;
            Sx = Sxx = Sxy = Sy = Syy = 0.0;

            // Sums over the sample index and sample values that feed the coefficients coe0 and
            // coe1 below.
            for (i = 0; i < n_DataSize; i++)
            {
                Sx += i;
                Sxx += ((double)i * i);
                Sxy += (i * pdft_data[i]);
                Sy += pdft_data[i];
            }

            Sxx = Sxx / n_DataSize * n_DataSize;
            Sxy = Sxy / n_DataSize;
            double num = n_DataSize - 0.5;
            double dened = n_DataSize;
            double inv_D = 1.0 / ((Sxx * dened) - num * num);


            double Arc1 = dened * inv_D;
            double Arc2 = -num * inv_D;
            double Arc3 = Sxx * inv_D;
            double coe0 = Arc1 * Sxy + Arc2 * Sy;
            double coe1 = Arc2 * Sxy + Arc3 * Sy;

            // removing 0 freq. and dc-removal 
            for (i = 0; i < n_DataSize; i++)
            {
                // Subtracts the line coe0*i/n + coe1 in place, which also changes the caller's
                // array.
                pdft_data[i] = pdft_data[i] - coe0 * i / n_DataSize - coe1;
            }

            // j is log2 of the FFT size for fft. Any other size returns before writing the
            // outputs, so they stay as the caller allocated them.
            switch (n_FFTSize)
            {
                case 128:
                    j = 7;
                    break;

                case 256:
                    j = 8;
                    break;

                case 512:
                    j = 9;
                    break;

                case 1024:
                    j = 10;
                    break;

                default:
                    return PSD_FFTSIZE_ERROR;
            }

            double[] pdft_win_data = new double[n_FFTSize];
            double[] fr = new double[n_FFTSize];
            double[] fi = new double[n_FFTSize];
            // wins sums the squared window values for the final normalization; the rectangular
            // window gives exactly n_FFTSize.
            double wins = 0.0;

            switch (n_TypeWin)
            {
                // CalcFFT passes only this window; the other cases are reached only by other
                // callers of psd.
                case WindowType.WINDOW_CARBOX:
                    for (i = 0; i < n_FFTSize; i++)
                    {
                        pdft_win_data[i] = 1.0;
                        wins = wins + pdft_win_data[i] * pdft_win_data[i];
                    }

                    break;

                case WindowType.WINDOW_HAMMING:
                    for (i = 0; i < n_FFTSize; i++)
                    {
                        pdft_win_data[i] = 0.54 - 0.46 * Math.Cos(2.0 * M_PI_DFT * i / (n_FFTSize - 1));
                        wins = wins + pdft_win_data[i] * pdft_win_data[i];
                    }

                    break;

                case WindowType.WINDOW_HANNING:
                    for (i = 0; i < n_FFTSize; i++)
                    {
                        pdft_win_data[i] = 0.5 - 0.5 * Math.Cos(2.0 * M_PI_DFT * (i + 1) / (n_FFTSize + 1));
                        wins = wins + pdft_win_data[i] * pdft_win_data[i];
                    }

                    break;

                case WindowType.WINDOW_BLACKMAN:
                    for (i = 0; i < n_FFTSize; i++)
                    {
                        pdft_win_data[i] = 0.42 - 0.5 * Math.Cos(2.0 * M_PI_DFT * i / (n_FFTSize - 1)) + 0.08 * Math.Cos(4.0 * M_PI_DFT * i / (n_FFTSize - 1));
                        wins = wins + pdft_win_data[i] * pdft_win_data[i];
                    }

                    break;

                default:
                    return PSD_WINTYPE_ERROR;
            }

            // zero padding
            for (i = 0; i < n_FFTSize / 2; i++)
            {
                // Clears the accumulator, because each segment's power is added into it below.
                pdft_FFTData[i] = 0.0;
            }

            // Segments advance by half the FFT size; temp tracks how much data is left after the
            // current segment start. Example: n=1000, N=256 gives starts 0, 128, ..., 640 as full
            // segments, then a partial one at 768 with 232 samples, so k ends at 7.
            int k = 0;
            int temp = n_DataSize;
            int FFTSize2 = n_FFTSize / 2;
            do
            {
                temp -= n_FFTSize - FFTSize2;
                // True when the segment starting at k*N/2 still has N samples before the end of
                // the data.
                if ((temp - FFTSize2) >= 0)
                {
                    for (i = 0; i < n_FFTSize; i++)
                    {
                        fr[i] = pdft_win_data[i] * pdft_data[(n_FFTSize - FFTSize2) * k + i];
                        fi[i] = 0.0;
                    }
                }
                else
                {
                    // The last segment copies only the remaining n - k*N/2 samples.
                    for (i = 0; i < temp + n_FFTSize - FFTSize2; i++)
                    {
                        fr[i] = pdft_win_data[i] * pdft_data[(n_FFTSize - FFTSize2) * k + i];
                        fi[i] = 0.0;
                    }
                }

                // Zero-fills the tail of a partial segment; after a full segment the start index
                // is at least N, so nothing runs.
                for (i = temp + n_FFTSize - FFTSize2; i < n_FFTSize; i++)
                {
                    fr[i] = 0.0;
                    fi[i] = 0.0;
                }

                k++;
                // Transforms in place: fr and fi become the real and imaginary parts of the
                // segment's spectrum.
                fft(fr, fi, j, 1);
                for (i = 0; i < n_FFTSize / 2; i++)
                {
                    pdft_FFTData[i] = pdft_FFTData[i] + fr[i] * fr[i] + fi[i] * fi[i];
                }
           } while ((temp - FFTSize2) > 0);

            // Averages over the k segments and divides by the window energy; log mode turns this
            // into decibels, where zero power becomes negative infinity.
            for (i = 0; i < n_FFTSize / 2; i++)
            {
                if (logarithmic == false)
                {
                    pdft_FFTData[i] = pdft_FFTData[i] / (k * wins);
                }
                else
                {
                    pdft_FFTData[i] = 10 * Math.Log10(pdft_FFTData[i] / (k * wins));
                }
            }

            for (i = 0; i < n_FFTSize / 2; i++)
            {
                // Bin i lies at i/(N*Ts); with N=256 and Ts=0.001 s, bin 1 is about 3.906 Hz.
                pdft_frq[i] = (double)i / n_FFTSize / dft_Ts;
            }

            return PSD_OK;
        }

        /// <summary>
        /// Radix-2 in-place transform of 2^ldn points: after the bit-reversal reorder, each stage
        /// doubles the butterfly span lda1 and combines the pairs i and i+n1.
        /// </summary>
        private void fft(double[] fr, double[] fi, int ldn, int iS)
        {
            int lda, lda1, k, n1, n;
            double wr, wi, xr1, xi1, xr2, xi2, c, s, c1;
            n = 1 << ldn;
            double pi2 = iS * M_PI_DFT;
            Scramble(fr, fi, n);
            for (lda = 1; lda <= ldn; lda++)
            {
                lda1 = 1 << lda;
                n1 = lda1 >> 1;
                c1 = pi2 / n1;
                for (k = 0; k < n1; k++)
                {
                    // The twiddle angle is pi*iS*k/n1, with the cosine held in wi and the sine in
                    // wr; the lower element is multiplied by cos t + i sin t.
                    double t = c1 * k;
                    wi = Math.Cos(t);
                    wr = Math.Sin(t);
                    for (int j = 0; j < n; j += lda1)
                    {
                        int i = j + k;
                        int ip = i + n1;
                        xr2 = fr[ip] * wi - fi[ip] * wr;
                        xi2 = fr[ip] * wr + fi[ip] * wi;
                        xr1 = fr[i];
                        fr[i] = fr[i] + xr2;
                        fr[ip] = xr1 - xr2;
                        xr1 = fi[i];
                        fi[i] = fi[i] + xi2;
                        fi[ip] = xr1 - xi2;
                    }
                }
            }
        }

        /// <summary>
        /// Reorders both arrays into bit-reversed index order. i counts in reversed bit order as j
        /// counts up, and a pair is swapped only when i &gt; j, so it is swapped once. Example: for
        /// n=8, this swaps 1 with 4 and 3 with 6.
        /// </summary>
        private void Scramble(double[] fr, double[] fi, long n)
        {
            long j, i, k;
            j = 1;
            i = 0;
            for (; j < (n - 1); j++)
            {
                k = n >> 1;
                while (((i ^= k) & k) == 0)
                {
                    k >>= 1;
                }

                if (i > j)
                {
                    Swap(ref fr[j], ref fr[i]);
                    Swap(ref fi[j], ref fi[i]);
                }
            }
        }

        private void Swap(ref double p, ref double p_2)
        {
            double temp;
            temp = p;
            p = p_2;
            p_2 = temp;
        }
    }
}
