/*
 * Stand-in of the MersenneTwister plug-in (no registry serves it): the MT19937 generator seeded
 * with an int; Next(min, max) gives a number in [min, max).
 */
public class MersenneTwister
{
    const int N = 624, M = 397;
    const uint MatrixA = 0x9908b0df, UpperMask = 0x80000000, LowerMask = 0x7fffffff;
    readonly uint[] mt = new uint[N];
    int index;

    public MersenneTwister(int seed)
    {
        mt[0] = (uint)seed;
        for (int i = 1; i < N; i++)
            mt[i] = 1812433253u * (mt[i - 1] ^ (mt[i - 1] >> 30)) + (uint)i;
        index = N;
    }

    uint NextUInt()
    {
        if (index >= N)
        {
            for (int k = 0; k < N; k++)
            {
                uint y = (mt[k] & UpperMask) | (mt[(k + 1) % N] & LowerMask);
                mt[k] = mt[(k + M) % N] ^ (y >> 1) ^ ((y & 1) != 0 ? MatrixA : 0u);
            }
            index = 0;
        }
        uint x = mt[index++];
        x ^= x >> 11;
        x ^= (x << 7) & 0x9d2c5680;
        x ^= (x << 15) & 0xefc60000;
        x ^= x >> 18;
        return x;
    }

    public int Next(int minValue, int maxValue)
    {
        return minValue + (int)(NextUInt() * (1.0 / 4294967296.0) * (maxValue - minValue));
    }
}
