using System.Collections.Generic;

namespace EduUtils.GameUtil
{
    /// <summary>
    /// The numbers of a Randomizer's range that are blocked, in the order they were blocked.
    /// </summary>
    public class RandomRule
    {
        private readonly int min;
        private readonly int max;
        private readonly List<int> blocks = new List<int>();

        public RandomRule(int min, int max)
        {
            this.min = min;
            this.max = max;
        }

        public void addBlock(int number)
        {
            blocks.Add(number);
        }

        public bool isBlocked(int number)
        {
            return blocks.Contains(number);
        }

        /// <summary>
        /// The number blocked last.
        /// </summary>
        public int getLastBlock()
        {
            return blocks[blocks.Count - 1];
        }

        public void Reset()
        {
            blocks.Clear();
        }

        public bool hasNumbersLeft()
        {
            for (int i = min; i < max; i++)
            {
                if (!blocks.Contains(i))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
