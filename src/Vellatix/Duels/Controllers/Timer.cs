/*
 * Counts down to an expiry given in server time, correcting for the offset between the server's
 * clock and local UTC.
 */
using System;

namespace Vellatix.Duels
{
  public class Timer
  {
    private DateTime current;
    private DateTime expired;
    private int deltaSeconds;

    public Timer(DateTime current, DateTime expired)
    {
      this.current = current;
      this.expired = expired;
      // If the server clock is 10 s ahead, the offset is 10. An expiry 100 s past local now then
      // leaves 90, and negative results clamp to 0.
      deltaSeconds = (int)(current - DateTime.UtcNow).TotalSeconds;
    }

    public int secondsLeft
    {
      get
      {
        int seconds = (int)(expired - DateTime.UtcNow).TotalSeconds - deltaSeconds;
        return seconds < 0 ? 0 : seconds;
      }
    }
  }
}
