using System;
using System.Collections.Generic;

namespace EduUtils.GameUtil
{
    /// <summary>
    /// Draws whole numbers from Min up to, not including, Max, with no repeat until its randomRule is reset.
    /// </summary>
    public class Randomizer
    {
        public readonly RandomRule randomRule;
        private readonly bool autoReset;

        public Randomizer(int min, int max) : this(min, max, true)
        {
        }

        /// <summary>
        /// Draws over the items' indices.
        /// </summary>
        public Randomizer(Array items, bool autoReset = true) : this(0, items.Length, autoReset)
        {
        }

        private Randomizer(int min, int max, bool autoReset)
        {
            Min = min;
            Max = max;
            this.autoReset = autoReset;
            randomRule = new RandomRule(min, max);
        }

        public int Min { get; private set; }

        public int Max { get; private set; }

        /// <summary>
        /// Draws a number that is not blocked and blocks it. When none is left the rule is reset first,
        /// unless this Randomizer or this call says not to: then any number of the range comes again.
        /// </summary>
        public int getRandom(bool autoReset = true)
        {
            if (!randomRule.hasNumbersLeft())
            {
                if (!autoReset || !this.autoReset)
                {
                    return UnityEngine.Random.Range(Min, Max);
                }
                randomRule.Reset();
            }
            List<int> left = new List<int>();
            for (int i = Min; i < Max; i++)
            {
                if (!randomRule.isBlocked(i))
                {
                    left.Add(i);
                }
            }
            int number = left[UnityEngine.Random.Range(0, left.Count)];
            randomRule.addBlock(number);
            return number;
        }
    }
}
