/*
 * Plain response data: an authorisation flag, a message, any caught exception, a heartbeat count
 * and feature flags.
 */
using System;

namespace SAF_T.Models {

    public class APIResponse{
        public bool IsAuthorised { get; set; }
        public String Message { get; set; }
        public Exception ApiExcepton { get; set; }
        public int HeartBeat { get; set; }
        /// <summary>
        /// Nullable, so a response may carry no expiry date at all.
        /// </summary>
        public DateTime? ExpiryDate { get; set; }
        public bool ShowAdvancedConfiguration { get; set; }
         public bool SagaEnabled { get; set; }
        public bool TipEnable { get; set; }
    }
}
