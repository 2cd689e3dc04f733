/*
 * Shows a one-time error message to the user in a message box, or, if that throws, writes another
 * resource string to the current web response. The text for both comes from
 * ServiceLocator.Resources, and each platform call goes through a small wrapper below.
 */
using System.Windows.Forms;
using System.Web;

namespace ErrorReporting
{
    internal class ErrorResponder
    {
        internal static void ReportErrorToUser()
        {
            if (ErrorResponder.alreadyReported)
            {
                return;
            }
            // The flag is set before any attempt, so a report that failed is never retried on
            // later calls.
            ErrorResponder.alreadyReported = true;
            try
            {
                ErrorResponder.ShowMessage(ErrorResponder.LookupResource(880));
            }
            catch
            {
                // This runs only when the lookup or the message box threw. It is skipped when
                // there is no HTTP context or response, and its own failures are swallowed.
                try
                {
                    if (ErrorResponder.GetCurrentContext() != null)
                    {
                        if (ErrorResponder.GetResponse(ErrorResponder.GetCurrentContext()) != null)
                        {
                            ErrorResponder.GetResponse(ErrorResponder.GetCurrentContext()).Write(ErrorResponder.LookupResource(1046));
                        }
                    }
                }
                catch
                {
                }
            }
        }

        internal static string LookupResource(int id)
        {
            return ServiceLocator.Resources.GetString(id);
        }

        internal static DialogResult ShowMessage(string text)
        {
            return MessageBox.Show(text);
        }

        internal static HttpContext GetCurrentContext()
        {
            return HttpContext.Current;
        }

        internal static HttpResponse GetResponse(HttpContext context)
        {
            return context.Response;
        }

        private static bool alreadyReported;
    }
}
