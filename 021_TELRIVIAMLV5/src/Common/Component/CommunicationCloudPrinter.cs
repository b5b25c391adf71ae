/*
 * Sends print jobs to a cloud printer service through the shared SasClpController singleton. Open
 * creates a temporary folder, finds the printer's device id and sends a print request, keeping the
 * returned request id, directory URL and signature in m_oULCompleteData. Each Output call writes
 * one page to a numbered file in that folder, uploads it and reports the upload complete. Close
 * sends the page count as print-request-complete, re-uploads any file the service names as faulty,
 * and deletes the folder. Open must succeed before Output or Close, because uploads and
 * completions read the request data. Internal failures surface as return codes from Output, as
 * exceptions from Open and as false from Close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using TELRIVIA.MLV5.Common.Component;
using TELRIVIA.MLV5.Common.CloudPrinter;
using TELRIVIA.MLV5.Common.File;
using static TELRIVIA.MLV5.Common.Print.OutputCommand;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.Transfer.SasClp;

namespace TELRIVIA.MLV5.Common.Component
{
    class CommunicationCloudPrinter : Communication
    {
        #region classUse

        /// <summary>
        /// Marker exception that the helpers throw for any failed service step. Callers convert it
        /// and never let it out of the class unchanged: Open rethrows it as SasException, Output
        /// returns Communication_ErrorSASConnected, and Close returns false.
        /// </summary>
        private class SasConnectedException : Exception
        {
            public SasConnectedException()
                : base()
            {

            }
        }
        #endregion

        #region private field

        /// <summary>
        /// Passed unchanged as the first argument to PrintRequest, UploadCompleteRequest,
        /// PrintRequestComplete, UploadFile and GetPrintersOnlyPrinterList. PrintCancel and
        /// GetPrinterJobs get string.Empty instead.
        /// </summary>
        private string m_sThreadId;

        /// <summary>
        /// This is the page number of the next page. Open sets it to 1 and each successful Output
        /// adds one. Close sends it less one to the service as the page count.
        /// </summary>
        private int m_nPageNumber;

        /// <summary>
        /// Built only from a PrintRequest response with status 200. Open resets it to null, and it
        /// stays null until that response arrives. While it is null, Close returns false without
        /// contacting the service.
        /// </summary>
        private ULCompleteData m_oULCompleteData;

        private string m_sCloudPrintDocumentName = string.Empty;

        private string m_sCloudPrintAccountName = string.Empty;

        /// <summary>
        /// -1 means no device id is configured, and matching by device id is then skipped.
        /// </summary>
        private int m_nCloudPrintDeviceID = -1;

        /// <summary>
        /// Optional. When it is empty, the first list entry with a matching account name is used.
        /// </summary>
        private string m_sCloudPrintGroupName = string.Empty;

        /// <summary>
        /// Holds the uploaded page files. File names that the service reports in error replies are
        /// resolved against this folder.
        /// </summary>
        private string m_sTempSBPLFileDirectory;

        /// <summary>
        /// GetPrinterDeiceId resets this to false and sets it to true only on a match. Each caller
        /// checks it after the lookup and returns quietly when no printer was found.
        /// </summary>
        private bool m_bAccountFound;
        #endregion

        #region constructor

        /// <summary>
        /// Only stores the settings; nothing touches the network until Open.
        /// </summary>
        public CommunicationCloudPrinter(string sDocumentName,string sAccountName, string sGroupName, int nDeviceId, string sThreadId)
        {
            this.m_sCloudPrintDocumentName = sDocumentName;
            this.m_sCloudPrintAccountName = sAccountName;
            this.m_sCloudPrintGroupName = sGroupName;
            this.m_nCloudPrintDeviceID = nDeviceId;
            this.m_sThreadId = sThreadId;
        }
        #endregion

        #region property

        /// <summary>
        /// Whether the cloud printer was found
        /// </summary>
        public bool CloudPrinterFound
        {
            get
            {
                return this.m_bAccountFound;
            }
        }
        #endregion

        #region public method

        /// <summary>
        /// Completes the print request and retries the file the service names as faulty. Every
        /// exception is swallowed and reported as false, so the caller sees a failed completion.
        /// The temporary folder is deleted in all cases after a request exists.
        /// </summary>
        public override bool Close()
        {
            bool bRet = false;

            SasClpController controller = SasClpController.GetInstance;

            // This return comes before the try block, so without request data the temporary folder
            // is left in place.
            if (this.m_oULCompleteData == null)
            {
                return false;
            }

            try
            {
                // The page count is the next page number less one. For example, after three
                // successful Output calls the number is 4, so 3 is sent.
                controller.PrintRequestComplete(this.m_sThreadId, this.m_oULCompleteData.PrintReqId, this.m_nPageNumber - 1, false);

                int status = controller.Data.PrintRequestCompleteResponse.Status;

                // Any status other than 200, 202, 400 or 410 leaves bRet false but still reaches
                // the finally block.
                if (status == 202)
                {
                    //After the print requests completes, the printer is able to complete or not complete the request. When the job is not yet complete, 
                    //the printer start polling this request. The print queue completion status is returned with this response to the client.
                    bRet = true;
                }
                else if (status == 200)
                {
                    //Response: Print Request Complete (Time out, No error file name, 200 OK )
                    bRet = true;
                }
                else if (status == 400 ||  status == 410)
                {
                    //Status: 400, 410 (Bad Request, Error File Name : Exist)
                    //When the print requests do not include all files within the print queue, the print requests are canceled and an error response provides the error file name. 
                    //The client needs to resubmit upload complete request for that file with error and print complete request are received.
                    RetryPrintRequestCompleteError(controller.Data.PrintRequestCompleteResponse.error_file_name, status);
                    // The retry returns normally only after a later completion answers 200. Every
                    // other outcome throws, and the catch blocks below turn that into false.
                    bRet = true;
                }

                string StatusMessage = controller.Data.PrintRequestCompleteResponse == null ? string.Empty : controller.Data.PrintRequestCompleteResponse.Status.ToString();
            }
            catch(TimeoutException)
            {
                bRet = false;
            }
            catch (SasException)
            {
                bRet = false;
            }
            catch (SasConnectedException)
            {
                bRet = false;
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                // Errors from deleting the folder are swallowed so they cannot replace the result
                // already decided.
                try
                {
                    if (!string.IsNullOrEmpty(this.m_sTempSBPLFileDirectory))
                        Library.DeleteFolder(this.m_sTempSBPLFileDirectory);
                }
                catch
                {
                }
            }

            return bRet;
        }

        public override int GetInputCount()
        {
            // Always reports that no input is waiting; nothing is ever read from the service.
            return 0;
        }

        public override byte[] GetInputData(int length)
        {
            // Returns a zero-filled array of the requested length without reading anything.
            return new byte[length];
        }

        public override int GetStatus(out byte[] status)
        {
            // Status queries are not offered by this transport. StatusCheckOutput likewise sends
            // nothing and returns a one-byte array.
            status = new byte[0];

            return Communication_unsupported;
        }

        public override void Open()
        {
            // Resetting both values lets a reused instance start a fresh job with page 1.
            this.m_nPageNumber = 1;
            this.m_oULCompleteData = null;

            //ファイル保存フォルダを生成
            string sTempFileSaveDirPath = Library.GetNewTempFolder();   //生成先のパス
            string sMsg;                                                //リターンメッセージ
            // If the folder cannot be created, the message is raised as an IOException before any
            // network call is made.
            if (!Directory.Exists(sTempFileSaveDirPath))
            {
                if (!Library.CreateFolder(sTempFileSaveDirPath, out sMsg))
                {
                    throw new System.IO.IOException(sMsg);
                }
            }
            // Stored before the print request so that later uploads and path checks resolve files
            // inside this folder.
            this.m_sTempSBPLFileDirectory = sTempFileSaveDirPath;

            // TimeoutException, SasException and WebException pass through unchanged.
            // SasConnectedException becomes SasException, and any other exception is wrapped in a
            // CommunicationException carrying its message.
            try
            {
                //Step1 Print Request
                SendPrintRequestToCloudPrinter();
            }
            catch (TimeoutException)
            {
                throw;
            }
            catch (SasException)
            {
                throw;
            }
            catch (SasConnectedException)
            {
                throw new SasException();
            }
            catch (Exception ex)
            {
                if (ex is WebException)
                {
                    throw;
                }
                throw new CommunicationException(ex.Message);
            }

            // Both a missing printer and a non-200 print request end here without a message, so a
            // normal return from Open means the request data is set.
            if (!this.m_bAccountFound)
            {
                throw new CommunicationException();
            }

            if(this.m_oULCompleteData == null)
                throw new CommunicationException();
        }

        public override int Output(byte[] byteArray, int ackCount)
        {
            int nRet = Communication_Success;

            try
            {
                //Step2 Upload Files
                string fileName = string.Format("{0:D6}_{1}", this.m_nPageNumber, this.m_sCloudPrintDocumentName);
                string fileAllPath = Path.Combine(this.m_sTempSBPLFileDirectory, fileName);

                // Null or empty data writes no file. Unless a file with that name already exists,
                // FileUpload then finds nothing and this call returns
                // Communication_ErrorSASConnected.
                if (byteArray != null && byteArray.Length != 0)
                {
                    FileStream fs = new FileStream(fileAllPath, FileMode.Create, FileAccess.ReadWrite);

                    fs.Write(byteArray, 0, byteArray.Length);
                    fs.Close();
                }

                // The printer is looked up again on every page, which may request a fresh printer
                // list from the service.
                UploadToCloudPrinter(fileAllPath);

                // None of the failure returns advances the page number, so a repeated call reuses
                // the same file name.
                if (!m_bAccountFound)
                {
                    return Communication_ErrorClpNotFound;
                }
            }
            catch (TimeoutException)
            {
                // Timeouts map to Communication_ErrorSASTimeout, service failures to
                // Communication_ErrorSASConnected, WebException to
                // Communication_ErrorSASException, and anything else to Communication_ErrorOther.
                return Communication_ErrorSASTimeout;
            }
            catch (SasException)
            {
                return Communication_ErrorSASConnected;
            }
            catch (SasConnectedException)
            {
                return Communication_ErrorSASConnected;
            }
            catch (Exception ex)
            {
                if (ex is WebException)
                {
                    return Communication_ErrorSASException;
                }
                return Communication_ErrorOther;
            }

            // Reached only after a successful upload and upload-complete.
            UpdatePageNumber();

            return nRet;
        }

        public override int StatusCheckOutput(byte[] byteArray, out byte[] status, int ackCount)
        {
            status = new byte[1];

            return Communication_unsupported;
        }
        #endregion

        #region private method

        private void SendPrintRequestToCloudPrinter()
        {

            // If no printer matches, this returns silently and Open reports the failure by
            // checking m_bAccountFound.
            int nDeviceId = GetPrinterDeiceId();

            if(!this.m_bAccountFound)
            {
                return;
            }

            SasClpController controller = SasClpController.GetInstance;
            controller.PrintRequest(this.m_sThreadId, 1, nDeviceId, this.m_sCloudPrintDocumentName, false);

            // The controller records access errors instead of throwing them, so a recorded error
            // is rethrown here as it is.
            if(controller.GetSasAccessException != null)
            {
                throw controller.GetSasAccessException;
            }

            // A status other than 200 leaves m_oULCompleteData null, and Open then throws.
            if(controller.Data.PrintRequestResponse.Status != 200)
            {
                return;
            }

            this.m_oULCompleteData = new ULCompleteData(controller.Data.PrintRequestResponse.print_req_id, controller.Data.PrintRequestResponse.directory_url, controller.Data.PrintRequestResponse.shared_access_signature, controller.Data.PrintRequestResponse.saved_type);
        }

        /// <summary>
        /// Upload Complete用のファイル情報を取得
        /// </summary>
        /// <param name="sUploadFileFullPath">FilePath</param>
        private List<UploadCompleteResponseFileInfo> GetUploadCompleteFileInfo(string sUploadFileFullPath)
        {
            SasClpController controller = SasClpController.GetInstance;

            // Builds a one-entry list holding the bare file name and the MD5 checksum of the file
            // on disk, which is what UploadCompleteRequest receives.
            List<UploadCompleteResponseFileInfo> returnData = new List<UploadCompleteResponseFileInfo>();

            UploadCompleteResponseFileInfo oReturnOneData = new UploadCompleteResponseFileInfo();
            oReturnOneData.file_name = Path.GetFileName(sUploadFileFullPath);
            oReturnOneData.md5_checksum = CheckSum.MD5(sUploadFileFullPath);
            returnData.Add(oReturnOneData);
            return returnData;
        }

        /// <summary>
        /// Error return because Upload Complete Request dose not complete the upload file/request url pair.
        /// When the client doesn't receive any error file name in response of "Upload Complete Request", 
        /// the client should resubmit the upload complete request with an error file name, which 
        /// couldn't be uploaded, till the client receive at least 1 error file name.
        /// </summary>
        /// <param name="sErrorFileName"></param>
        private void RetryUploadCompleteRequestError(string sErrorFileName, int nErrorStatus)
        {
            SasClpController controller = SasClpController.GetInstance;

            // The loop re-uploads the named file and resends upload-complete until it gets 200. A
            // 400 or 410 status already in errorCodeList cancels the whole print request and
            // throws. For example, when called with 400, a first retry answering 410 records it,
            // and a second retry answering either 400 or 410 cancels, so there are at most two
            // rounds.
            bool bExit = false;

            //エラーになるコード
            List<int> errorCodeList = new List<int>();
            errorCodeList.Add(nErrorStatus);


            // An empty error file name throws before anything is uploaded.
            if (string.IsNullOrEmpty(sErrorFileName))
            {
                throw new SasConnectedException();
            }

            //FileInfo
            string uploadFileFullName = GetTempUploadFilePath(sErrorFileName);

            while (!bExit)
            {
                if (FileUpload(uploadFileFullName))
                {
                    //Upload Complete file info
                    List<UploadCompleteResponseFileInfo> uploadCompleteResponse = GetUploadCompleteFileInfo(uploadFileFullName);

                    //Upload Complete Request
                    controller.UploadCompleteRequest(this.m_sThreadId, this.m_oULCompleteData.PrintReqId, uploadCompleteResponse, false);

                    if (controller.GetSasAccessException != null)
                    {
                        throw new SasConnectedException();
                    }

                    switch (controller.Data.UploadCompleteResponse.Status)
                    {
                        case 200:
                            // OK
                            bExit = true;
                            break;
                        case 400:
                        case 410:
                            // 同じエラーが発生した。時
                            if (errorCodeList.Contains(controller.Data.UploadCompleteResponse.Status))
                            {
                                List<int> cancelRequestIdList = new List<int>();
                                cancelRequestIdList.Add(this.m_oULCompleteData.PrintReqId);
                                CancelRequestCloudPrint(cancelRequestIdList);
                                throw new SasConnectedException();
                            }
                            else
                            {
                                errorCodeList.Add(controller.Data.UploadCompleteResponse.Status);
                            }
                            break;
                        default:
                            throw new SasConnectedException();
                    }
                }
                else
                {
                    throw new SasConnectedException();
                }
            }
        }

        /// <summary>
        /// Print Request Completeの戻り値がError返ってきた場合の再処理
        /// </summary>
        /// <param name="sErrorFileName"></param>
        private void RetryPrintRequestCompleteError(string sErrorFileName, int nErrorStatus)
        {
            SasClpController controller = SasClpController.GetInstance;
            bool bExit = false;

            //エラーになるコード
            //If the same error has occurred, again, the print request use to cancellation.
            List<string> errorCodeList = new List<string>();
            // Keys join the status and the file name. For example, 400 with "000002_label" gives
            // "400000002_label", so the same file may fail once per distinct status before the
            // request is cancelled.
            errorCodeList.Add(string.Format("{0}{1}", nErrorStatus, sErrorFileName));


            if (string.IsNullOrEmpty(sErrorFileName))
            {
                throw new SasConnectedException();
            }

            //FileInfo
            string uploadFileFullName = GetTempUploadFilePath(sErrorFileName);
            string sTempErrorFileName = sErrorFileName;

            while (!bExit)
            {
                if (FileUpload(uploadFileFullName))
                {
                    //Upload Complete file info
                    List<UploadCompleteResponseFileInfo> uploadCompleteResponse = GetUploadCompleteFileInfo(uploadFileFullName);

                    //Upload Complete Request
                    controller.UploadCompleteRequest(this.m_sThreadId, this.m_oULCompleteData.PrintReqId, uploadCompleteResponse, false);

                    if (controller.GetSasAccessException != null)
                    {
                        throw new SasConnectedException();
                    }

                    // Any upload-complete status other than 200 throws here, so polling below
                    // starts only after a clean re-upload.
                    if (controller.Data.UploadCompleteResponse.Status != 200)
                    {
                        throw new SasConnectedException();
                    }
                    switch (controller.Data.UploadCompleteResponse.Status)
                    {
                        case 200:
                            // OK
                            break;
                        case 400:
                        case 410:
                            RetryUploadCompleteRequestError(controller.Data.UploadCompleteResponse.error_file_name, controller.Data.UploadCompleteResponse.Status);
                            break;
                        default:
                            throw new SasConnectedException();
		            }
                    ////When the print requests complete, the printer is able to complete or not complete the request. When the job isn't complete, printer receives "Print Request Complete" many times.
                    bool bIsExit_Sub = false;

                    // A 200 reply ends both loops. A 202 reply waits one second and asks again,
                    // with no limit on attempts. A 400 or 410 reply leaves this inner loop to
                    // upload a file again.
                    do
                    {
                        controller.PrintRequestComplete(this.m_sThreadId, this.m_oULCompleteData.PrintReqId, this.m_nPageNumber - 1, false);
                         
                        switch(controller.Data.PrintRequestCompleteResponse.Status)
                        {
                            case 200:
                                bIsExit_Sub = true;
                                bExit = true;
                                break;
                            case 202:
                                //After the print requests completes, the printer is able to complete or not complete the request. When the job is not yet complete, 
                                //the printer start "Print Request Complete". The print queue completion status is returned with this response to the client.
                                Thread.Sleep(1000);
                                break;
                            case 400:
                            case 410:
                                //4xx: Client Error

                                string retryErrorString = string.Format("{0}{1}", controller.Data.PrintRequestCompleteResponse.Status, controller.Data.PrintRequestCompleteResponse.error_file_name);

                                //前回と違う場合
                                if (!sTempErrorFileName.Equals(controller.Data.PrintRequestCompleteResponse.error_file_name))
                                {
                                    sTempErrorFileName = controller.Data.PrintRequestCompleteResponse.error_file_name;
                                    //Another error file occur
                                    if (string.IsNullOrEmpty(sTempErrorFileName))
                                    {
                                        throw new SasConnectedException();
                                    }
                                    else
                                    {
                                        retryErrorString = string.Format("{0}{1}", controller.Data.PrintRequestCompleteResponse.Status, sTempErrorFileName);
                                        errorCodeList.Add(retryErrorString);

                                        uploadFileFullName = GetTempUploadFilePath(sTempErrorFileName);
                                        bIsExit_Sub = true;
                                    }
                                }
                                else
                                {
                                    //If the same error has occurred, again, the print request use to cancellation.
                                    if (errorCodeList.Contains(retryErrorString))
                                    {
                                        List<int> cancelRequestIdList = new List<int>();
                                        cancelRequestIdList.Add(this.m_oULCompleteData.PrintReqId);
                                        CancelRequestCloudPrint(cancelRequestIdList);
                                        throw new SasConnectedException();
                                    }
                                    else
                                    {
                                        retryErrorString = string.Format("{0}{1}", controller.Data.PrintRequestCompleteResponse.Status, sTempErrorFileName);
                                        errorCodeList.Add(retryErrorString);
                                        bIsExit_Sub = true;
                                    }
                                }
                                break;
                            default:
                                throw new SasConnectedException();
                        }

                    } while (!bIsExit_Sub);
                }
                else
                {
                    throw new SasConnectedException();
                }
            }
        }

        private void CancelRequestCloudPrint(List<int> LstReqID)
        {
            // A null or empty list does nothing.
            if (LstReqID == null || LstReqID.Count < 1)
                return;

            int nDeviceId = GetPrinterDeiceId();

            // With no matching printer the cancel is skipped, and the callers still throw
            // afterwards.
            if (!this.m_bAccountFound)
            {
                return;
            }

            SasClpController controller = SasClpController.GetInstance;

            // When no job data is cached, jobs are fetched and SasJobAccessFinish is polled
            // without pause or time limit until it returns true.
            if (controller.Data.PrintersDeviceIdResponseDict == null || controller.Data.PrintersDeviceIdResponseDict.Count <= 0)
            {
                controller.GetPrinterJobs(string.Empty, nDeviceId, false);
                //hang on
                while (true)
                {
                    if (controller.SasJobAccessFinish(nDeviceId))
                    {
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
            }

            // A printer without job data raises NullReferenceException. Close turns that into
            // false and Output into Communication_ErrorOther.
            if(controller.Data.PrintersDeviceIdResponse(nDeviceId) == null)
            {
                throw new NullReferenceException();
            }

            foreach (int LstData in LstReqID)
            {
                //Delete Request
                controller.PrintCancel(string.Empty, LstData, true);

                if (controller.GetSasAccessException != null)
                {
                    throw new SasConnectedException();
                }

                if (controller.Data.PrintCancelResponse.Status != 200)
                {
                    throw new SasConnectedException();
                }
            }
        }

        /// <summary>
        /// プリンタにUpload
        /// </summary>
        /// <param name="sUploadFileFullPath">FilePath</param>
        private void UploadToCloudPrinter(string sUploadFileFullPath)
        {

            int nDeviceId = GetPrinterDeiceId();
            
            // When no printer matches, this returns without uploading, and Output then reports
            // Communication_ErrorClpNotFound.
            if (!this.m_bAccountFound)
            {
                return;
            }

            // FileUpload returns false only when the file is missing, which is treated as a
            // service failure.
            if (FileUpload(sUploadFileFullPath))
            {
                SasClpController controller = SasClpController.GetInstance;

                //Upload Complete file info
                List<UploadCompleteResponseFileInfo> UploadCompleteResponse = GetUploadCompleteFileInfo(sUploadFileFullPath);

                //Upload Complete Request
                controller.UploadCompleteRequest(this.m_sThreadId, this.m_oULCompleteData.PrintReqId, UploadCompleteResponse, false);

                if (controller.GetSasAccessException != null)
                {
                    throw new SasConnectedException();
                }

                // A 400 or 410 reply hands the reported file to the retry loop; any other non-200
                // status throws.
                switch (controller.Data.UploadCompleteResponse.Status)
                {
                    case 200:
                        //OK
                        break;
                    case 400:
                    case 410:
                        //4xx: Error
                        RetryUploadCompleteRequestError(controller.Data.UploadCompleteResponse.error_file_name, controller.Data.UploadCompleteResponse.Status);
                        break;
                    default:
                        throw new SasConnectedException();
                }
            }
            else
            {
                throw new SasConnectedException();
            }
        }

        /// <summary>
        /// Increment a new page number step count
        /// </summary>
        private void UpdatePageNumber()
        {
            // For example, 5 becomes 6, 999999 becomes 1000000 (seven digits in the file name),
            // and 1000000 becomes 0.
            this.m_nPageNumber = this.m_nPageNumber > 999999 ? 0 : this.m_nPageNumber + 1;
        }

        /// <summary>
        /// Resolve a file name inside the temporary upload folder
        /// </summary>
        /// <param name="sFileName">file name</param>
        /// <returns></returns>
        private string GetTempUploadFilePath(string sFileName)
        {
            string sBaseDir = Path.GetFullPath(this.m_sTempSBPLFileDirectory);
            // Combining and then normalising collapses ".." parts. For a folder "C:\T\abc", the
            // name "..\x" resolves to "C:\T\x", and a rooted name replaces the folder entirely;
            // both are then caught by the prefix test.
            string sFullPath = Path.GetFullPath(Path.Combine(sBaseDir, sFileName));

            // The separator is added after combining so that a sibling such as "C:\T\abcd" does
            // not pass the test against "C:\T\abc\".
            if (!sBaseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                sBaseDir += Path.DirectorySeparatorChar;
            }

            // The comparison ignores case; any path outside the folder throws.
            if (!sFullPath.StartsWith(sBaseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new SasConnectedException();
            }

            return sFullPath;
        }

        /// <summary>
        /// get Printer device id from CloudPrint
        /// </summary>
        /// <returns></returns>
        private int GetPrinterDeiceId()
        {
            // Returns -1 with m_bAccountFound false when nothing matches; otherwise it returns the
            // matched entry's device id.
            this.m_bAccountFound = false;
            int nDeviceId = -1;
            SasClpController sasMan = SasClpController.GetInstance;

            void FindPrinterMethod()
            {
                //printer device id search processing
                if (string.IsNullOrEmpty(this.m_sCloudPrintAccountName))
                {
                    //If account name is not set, search by device id
                    foreach (SasClpDataDeviceIdAndAccount data in sasMan.Data.SasClpDataDeviceIdAndAccountList)
                    {
                        // Matching by device id requires a configured id other than -1.
                        if (data.DeviceId == this.m_nCloudPrintDeviceID && this.m_nCloudPrintDeviceID != -1)
                        {
                            //printer found
                            this.m_bAccountFound = true;
                            nDeviceId = data.DeviceId;
                            break;
                        }
                    }
                }
                else
                {
                    foreach (SasClpDataDeviceIdAndAccount data in sasMan.Data.SasClpDataDeviceIdAndAccountList)
                    {
                        //search by account name and group name
                        if (data.AccountName.Equals(this.m_sCloudPrintAccountName))
                        {
                            if (!string.IsNullOrEmpty(this.m_sCloudPrintGroupName))
                            {
                                if (this.m_sCloudPrintGroupName.Equals(data.GroupName))
                                {
                                    this.m_bAccountFound = true;
                                    nDeviceId = data.DeviceId;
                                    break;
                                }
                            }
                            else
                            {
                                this.m_bAccountFound = true;
                                nDeviceId = data.DeviceId;
                                break;
                            }
                        }
                    }
                }
            }

            // The cached list is searched first. A fresh list is requested from the service only
            // when the cache is empty or holds no match.
            sasMan.GetPrintersFromCache();
            if (sasMan.Data.Printers != null && sasMan.Data.Printers.Count > 0)
            {
                FindPrinterMethod();
            }
            if (nDeviceId == -1)
            {
                sasMan.GetPrintersOnlyPrinterList(this.m_sThreadId, false, false);

                if (sasMan.GetSasAccessException != null)
                {
                    throw new SasConnectedException();
                }

                if (sasMan.Data.PrintersResponse.Status != 200)
                {
                    throw new SasConnectedException();
                }

                // An empty fresh list returns -1 without searching, leaving m_bAccountFound false.
                if (sasMan.Data.Printers == null || sasMan.Data.Printers.Count < 1)
                {
                    return -1;
                }

                FindPrinterMethod();
            }
            
            return nDeviceId;
        }

        /// <summary>
        /// ファイルアップロード
        /// </summary>
        /// <param name="sUploadFileFullPath">ファイルパス名</param>
        /// <returns></returns>
        private bool FileUpload(string sUploadFileFullPath)
        {
            SasClpController controller = SasClpController.GetInstance;

            // An empty path or a missing file returns false before any request is sent.
            if (string.IsNullOrEmpty(sUploadFileFullPath))
            {
                return false;
            }

            if (!System.IO.File.Exists(sUploadFileFullPath))
            {
                return false;
            }

            string sUploadFile_SAS = this.m_oULCompleteData.SharedAccessSignature;
            string sUploadFile_DirectoryUrl = this.m_oULCompleteData.DirectoryUrl;
            string sUploadFileName = System.IO.Path.GetFileName(sUploadFileFullPath);

            // The three parts are joined with nothing inserted between them.
            string UploadFile_URL = sUploadFile_DirectoryUrl + sUploadFileName + sUploadFile_SAS;

            try
            {
                controller.UploadFile(this.m_sThreadId, UploadFile_URL, sUploadFileFullPath, false);
            }
            catch (FileNotFoundException)
            {
                // A FileNotFoundException from the upload counts as a missing file and returns
                // false; other exceptions propagate unchanged.
                return false;
            }
            catch (Exception)
            {
                throw;
            }

            if (controller.GetSasAccessException != null)
            {
                throw new SasConnectedException();
            }

            // Only 201 Created counts as success; any other code, including 200, throws.
            if (controller.Data.UploadFileResponse.StatusCode != HttpStatusCode.Created)
            {
                throw new SasConnectedException();
            }

            return true;
        }
        #endregion
    }
}
