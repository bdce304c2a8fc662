/*
 * An exception type whose only constructor passes a message to Exception.
 */
using System;

namespace SelraDex.Web.sytaren.jiaofeiguanli.lib
{
    public class WxPayException : Exception 
    {
        public WxPayException(string msg) : base(msg) 
        {
        
        }
    }
}
