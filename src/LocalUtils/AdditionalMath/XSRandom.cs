/*
 * Seeded pseudo-random generator that keeps two 64-bit state words. The constructor scrambles the
 * seed into both words, and Randl advances the state and returns a raw 64-bit value. Randf and
 * Randd turn the top bits of that value into fractions in [0, 1).
 */
using System;

namespace LocalUtils.AdditionalMath {
    // xorshift128+
    public sealed class XSRandom {
        const double NORM_53 = 1d / (1L << 53);
        const double NORM_24 = 1d / (1L << 24);

        // Use an array to avoid atomicity issue implicitly when doing parallel calling (one caller per thread)
        long[] s = new long[2];

        public XSRandom(long seed) {
            // A zero seed is replaced by Int64.MaxValue before hashing, so the state is never
            // built from zero.
            s[0] = MurmurHash3(seed != 0 ? seed : Int64.MaxValue);
            s[1] = MurmurHash3(s[0]);
        }

        // MurmurHash3 hash64() finalizer
        static long MurmurHash3(long y) {
            unchecked {
                var x = (ulong)y;
                x ^= x >> 33;
                x *= 0xff51afd7ed558ccdL;
                x ^= x >> 33;
                x *= 0xc4ceb9fe1a85ec53L;
                x ^= x >> 33;
                return (long)x;
            }
        }

        public long Randl() {
            unchecked {
                long s0 = s[0], s1 = s[1];
                s[0] = s1;
                s0 ^= s0 << 23;    // a
                s[1] = s0 ^ s1 ^ (long)((ulong)s0 >> 17) ^ (long)((ulong)s1 >> 26); // b, c
                return s[1] + s1;
            }
        }

        public float Randf() {
            unchecked {
                // Keeps the top 24 bits, which a float holds exactly, and scales them by 2^-24.
                // Randd does the same with 53 bits for a double.
                return (float)(((ulong)Randl() >> (64 - 24)) * NORM_24);
            }
        }


        public double Randd() {
            unchecked {
                return (double)(((ulong)Randl() >> (64 - 53)) * NORM_53);
            }
        }
    }
}
