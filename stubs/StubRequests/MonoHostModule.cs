// Stand-in host (IIS → nginx and Mono's FastCGI server, see run.sh): web.config's <system.web><httpModules> runs this module at the
// start of every request, so that Mono's ASP.NET serves the site as IIS does. It changes nothing that the pages do.
// - Mono ends Response.Redirect/Response.End with Thread.Abort. Where a page catches that abort in its own catch (Exception) block
//   (jzkczconfirm.aspx does), Mono at times keeps the abort's exception on the pool thread after ASP.NET has reset the abort; the next
//   request on that thread that catches any exception of its own then gets it thrown again at the end of its catch block, where
//   ASP.NET's Thread.ResetAbort fails ("no abort was requested"): a 500, or a 502 when the FastCGI connection breaks. An abort of
//   the thread's own, reset at once, clears it.
// - Mono writes the charset of a text/html or text/plain response only once Response.Charset has been read or set; reading it takes
//   web.config's <globalization responseEncoding>, as IIS sends it.
using System;
using System.Threading;
using System.Web;

namespace StubRequests
{
    public class MonoHostModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.BeginRequest += (sender, e) =>
            {
                try
                {
                    Thread.CurrentThread.Abort();
                }
                catch (ThreadAbortException)
                {
                    Thread.ResetAbort();
                }
                string charset = application.Response.Charset;
            };
        }

        public void Dispose()
        {
        }
    }
}
