using System.Globalization;
using Utilities.Parsers;
using Utilities.StringBuilders;
using Utilities.Threading;
using UtilitiesLib.Comparers;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part009
{
    public class HelperTests
    {
        [Theory]
        [InlineData("a2", "a10")]
        [InlineData("a2xyz", "a10")]
        [InlineData("file99999999999", "file100000000000")]
        public void NaturalSortPutsSmallerNumbersFirst(string first, string second)
        {
            var comparer = new AlphanumComparator();
            Assert.True(comparer.Compare(first, second) < 0);
            Assert.True(comparer.Compare(second, first) > 0);
        }

        [Theory]
        [InlineData("42", typeof(int), true, 42, null)]
        [InlineData("2.5", typeof(double), true, 2.5, null)]
        [InlineData("True", typeof(bool), true, true, null)]
        [InlineData("255", typeof(byte), true, (byte)255, null)]
        [InlineData("text", typeof(string), true, "text", null)]
        [InlineData("", typeof(int?), true, null, null)]
        [InlineData("", typeof(string), true, null, null)]
        [InlineData("abc", typeof(int), false, 0, "Value must be an integer")]
        [InlineData("256", typeof(byte), false, (byte)0, "Value must be a byte in an decimal number style")]
        [InlineData("", typeof(int), false, 0, "Value cannot be null")]
        [InlineData("1", typeof(DateTime), false, null, "Type not recognised")]
        public void TypedParserParsesSupportedTypes(string text, Type type, bool valid, object expected, string expectedError)
        {
            Assert.Equal(valid, GenericParsers.GenericParser(text, type, out var value, out var error, true, CultureInfo.InvariantCulture));
            Assert.Equal(expected, type == typeof(DateTime) ? null : value);
            Assert.Equal(expectedError, error);
        }

        [Fact]
        public void TypedParserRefusesEmptyWhenNullsAreNotAllowed()
        {
            Assert.False(GenericParsers.GenericParser<int?>(" ", out var value, out var error, false));
            Assert.Null(value);
            Assert.Equal("Value cannot be null", error);
        }

        [Fact]
        public void HtmlBuilderAddsLineBreaks()
        {
            var html = new HTMLStringBuilder();
            html.Append("<b>Scan</b> ");
            html.AppendLine("42");
            html.AppendLine();
            Assert.Equal("<b>Scan</b> 42<br><br>", html.ToString());
        }

        [Fact]
        public void QueueProcessesItemsInOrderAndDisposeStopsIt()
        {
            var processed = new List<int>();
            var gate = new ManualResetEventSlim();
            var entered = new ManualResetEventSlim();
            var all = new CountdownEvent(20);
            var queue = new ThreadedActionableItemsQueue<int>(x =>
            {
                if (x == 100)
                {
                    entered.Set();
                    gate.Wait();
                }
                lock (processed)
                    processed.Add(x);
                if (x < 100)
                    all.Signal();
            });

            for (var i = 0; i < 20; i++)
                queue.Add(i);
            Assert.True(all.Wait(TimeSpan.FromSeconds(5)));
            Assert.Equal(Enumerable.Range(0, 20), processed);

            queue.Add(100);
            queue.Add(101);
            Assert.True(entered.Wait(TimeSpan.FromSeconds(5)));
            var release = new Thread(() =>
            {
                Thread.Sleep(100);
                gate.Set();
            });
            release.Start();
            queue.Dispose();
            Assert.Equal(100, processed.Last());
        }
    }
}
