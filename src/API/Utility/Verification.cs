using System.Threading.Tasks;

namespace API.Utility
{
    public static class Verification
    {
        public delegate bool WaitCondition();
        public static async Task<bool> WaitFor(WaitCondition condition, int timeOut = 10000)
        {
            bool isSuccess = true;
            int waitTime = 10;

            while (!condition())
            {
                await Task.Delay(waitTime);

                // The delay doubles each round (10, 20, 40 … ms). With the default timeout the
                // last delay is 5120 ms, about 10230 ms in total, before the last check.
                waitTime += waitTime;
                if (waitTime > timeOut)
                {
                    isSuccess = condition();
                    break;
                }
            }

            return isSuccess;
        }
    }
}
