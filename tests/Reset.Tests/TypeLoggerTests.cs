/*
 * Checks how TypeLogger renders values: collections as a count, with bracketed items only at
 * Verbose, and plain values as their text.
 */
using System.Collections.Generic;
using Xunit;

namespace Caltafen.uReset.Mobile.Reset.Tests
{
    public class TypeLoggerTests
    {
        [Fact]
        public void EveryTypeLoggerLogsACollectionThroughTheCollectionLogger()
        {
            new TypeLogger();
            var typeLogger = new TypeLogger();

            Assert.Equal("[Count:2] ([a], [b])", typeLogger.GetTypeLog(new List<string> { "a", "b" }, (int)LogLevels.Verbose));
            // At Normal the items are dropped, leaving only the count.
            Assert.Equal("[Count:1]", typeLogger.GetTypeLog(new[] { 7 }, (int)LogLevels.Normal));
            Assert.Equal("7", typeLogger.GetTypeLog(7, (int)LogLevels.Verbose));
        }
    }
}
