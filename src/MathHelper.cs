namespace LB_Utility.Maths
{
    public static class MathHelper
    {
        /// <summary>
        /// Steps the index and wraps it into 0..count-1, so one step left of 0 is the last index.
        /// </summary>
        public static void ModifyZeroBasedIndex(ref int r_iIndex, int _iStep, int _iCount)
        {
            r_iIndex = ((r_iIndex + _iStep) % _iCount + _iCount) % _iCount;
        }
    }
}
