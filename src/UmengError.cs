/*
 * Holds an error code and message. The code is taken from a string, an int or an exception's
 * HResult; it is -1 when the string does not parse or no exception is given.
 */
using System;
using System.Net.Http;
using SyriNor.Business;

namespace SyriNor
{
    /// <summary>
    /// 返回错误
    /// </summary>
    public class UmengError
    {
        /// <summary>
        /// -1 stays the code when the exception constructor receives null.
        /// </summary>
        private int _code = -1;

        public UmengError(string code, string msg = "")
        {
            // TryParse writes 0 when it fails, so the code is reset to -1. For example, "abc"
            // gives -1 and "105" gives 105.
            if (!int.TryParse(code, out _code))
                _code = -1;

            this.Message = msg;
        }

        public UmengError(int code, string msg = "")
        {
            this.Code = code;
            this.Message = msg;
        }

        public UmengError(Exception ex)
        {
            // A null exception leaves Code at -1 and Message null.
            if(ex != null)
            {
                this.Code = ex.HResult;
                this.Message = ex.Message;
            }
        }

        /// <summary>
        /// 错误码
        /// </summary>
        public int Code
        {
            get { return _code; }
            set { _code = value; }
        }

        /// <summary>
        /// 错误描述
        /// </summary>
        public string Message { get; set; }
    }
}
