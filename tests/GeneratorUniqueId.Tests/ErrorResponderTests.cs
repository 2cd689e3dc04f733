/*
 * Checks that, with an HTTP context current, ErrorResponder writes its message into the response
 * and that a second report adds nothing more.
 */
using System.IO;
using System.Web;
using ErrorReporting;
using Xunit;

namespace GeneratorUniqueId.Tests
{
    public class ErrorResponderTests
    {
        // Needs a process without DISPLAY, where Mono's MessageBox.Show throws.
        [Fact]
        [Trait("Display", "None")]
        public void ReportsIntoTheHttpResponseOnce()
        {
            var writer = new StringWriter();
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(writer));
            ErrorResponder.ReportErrorToUser();
            // "[1046]" is the resource stub's placeholder for id 1046, so this checks which
            // message id is written, not its text.
            Assert.Equal("[1046]", writer.ToString());

            ErrorResponder.ReportErrorToUser();
            Assert.Equal("[1046]", writer.ToString());
        }
    }
}
