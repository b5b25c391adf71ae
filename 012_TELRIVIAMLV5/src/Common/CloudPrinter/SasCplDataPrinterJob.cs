/*
 * Wraps a print request from the transfer layer and exposes its name, id and a readable status,
 * with safe defaults while no request is attached. The request can be swapped at any time through
 * SetPrintReq. Status is computed on each read from the request's print_status and the local
 * IsCanceling flag, so it follows changes to either without caching.
 */
namespace TELRIVIA.MLV5.Common.CloudPrinter
{
    public class SasCplDataPrinterJob
    {
        /// <summary>
        /// May be null; every getter checks this first and returns an empty string or 0 instead of
        /// throwing.
        /// </summary>
        private TELRIVIA.MLV5.Common.Transfer.SasClp.PrintRequestResponsePrintReq _printReq;

        public string DocumentName
        {
            get
            {
                if (_printReq == null)
                {
                    return string.Empty;
                }

                return _printReq.document_name;
            }
        }

        public int JobId
        {
            get
            {
                if (_printReq == null)
                {
                    return 0;
                }

                return _printReq.print_req_id;
            }
        }

        public string Status
        {
            get
            {
                if (_printReq == null)
                {
                    return string.Empty;
                }

                return GetStatusString();
            }
        }

        /// <summary>
        /// Set locally rather than taken from the request; while true it masks whatever
        /// print_status says.
        /// </summary>
        public bool IsCanceling { get; set; }

        public SasCplDataPrinterJob()
        {
            this.SetPrintReq(null);
        }

        public SasCplDataPrinterJob(TELRIVIA.MLV5.Common.Transfer.SasClp.PrintRequestResponsePrintReq printReq)
        {
            this.SetPrintReq(printReq);
        }

        /// <summary>
        /// Replacing the request leaves IsCanceling as it was, so a canceling flag carries over to
        /// the new request.
        /// </summary>
        public void SetPrintReq(TELRIVIA.MLV5.Common.Transfer.SasClp.PrintRequestResponsePrintReq printReq)
        {
            _printReq = printReq;
        }

        public TELRIVIA.MLV5.Common.Transfer.SasClp.PrintRequestResponsePrintReq GetPrintReq()
        {
            return _printReq;
        }

        /// <summary>
        /// Returns an empty string when no request is held; otherwise the canceling flag wins over
        /// the print status.
        /// </summary>
        private string GetStatusString()
        {
            string str = string.Empty;

            if (_printReq != null)
            {
                if (IsCanceling == true)
                {
                    str = StringResource.Status.JobStatusCanceling;
                }
                else
                {
                    // The integer status is matched against the enum values cast to int; any value
                    // other than waiting or printing, for example a finished or error code, falls
                    // through to the unknown text.
                    switch (_printReq.print_status)
                    {
                        case (int)TELRIVIA.MLV5.Common.CloudPrinter.Constants.PrintStatus.WAITING:
                            {
                                str = StringResource.Status.JobStatusWaiting;
                                break;
                            }
                        case (int)TELRIVIA.MLV5.Common.CloudPrinter.Constants.PrintStatus.PRINTING:
                            {
                                str = StringResource.Status.JobStatusPrinting;
                                break;
                            }
                        default:
                            {
                                str = StringResource.Status.JobStatusUnknown;
                                break;
                            }
                    }
                }
            }

            return str;
        }
    }
}
