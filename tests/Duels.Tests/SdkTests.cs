/*
 * Logs in through FacebookManager, runs one player-loop frame and checks that the callback reports
 * false and AfterLogin is not raised. The loop is reset before and after, and the handler removed
 * in finally, so no state leaks into other tests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Vellatix;
using Vellatix.Duels;
using Vellatix.Json;
using Xunit;

namespace Duels.Tests
{
    public class SdkTests
    {
        [Fact]
        public void FacebookLoginReportsFalseAndRegistersNothing()
        {
            PlayerLoop.Reset();
            bool? loggedIn = null;
            bool registered = false;
            Action after = () => registered = true;
            FacebookManager.AfterLogin += after;
            try
            {
                FacebookManager.instance.Login(r => loggedIn = r.result);
                PlayerLoop.RunFrame(1f / 60f);
                Assert.False(loggedIn);
                Assert.False(registered);
            }
            finally
            {
                FacebookManager.AfterLogin -= after;
                PlayerLoop.Reset();
            }
        }
    }
}
