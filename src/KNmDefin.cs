/*
 * Exposes a WCF session channel to COM clients: the service operations, including the
 * Midas.IAppServer provider calls, adjust their loosely typed arguments, forward them to the
 * channel in com and turn failures into COMException. Set_Appserver must run first to create the
 * channel, and ProgramLogin should follow, because the stored login input is what InicializaServer
 * replays. On a CommunicationException, and in some methods a TimeoutException, a call rebuilds
 * the channel, logs in again and retries once. Other methods report those errors with the fixed
 * inactivity text instead. Dispose closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;

namespace KNmDefinBD
{
    [Guid("47D12839-0F79-4FFF-8814-FB264091E3B3")]
    [ProgId("KNmDefinBD.KNmDefin")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class KNmDefin : IKNmDefin, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Readable text placed after the exception type name when a call fails by timeout, or by
        /// communication error in methods that do not retry; it asks the user to sign in again.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente"; 

        /// <summary>
        /// Session channel created by Set_Appserver and null before then; a call made earlier fails
        /// with a NullReferenceException inside the try, which the final catch wraps as a
        /// COMException.
        /// </summary>
        ServiceReference.IGatewayService com;

        /// <summary>
        /// g_data_in holds the last login input so InicializaServer can replay it; g_data_out only
        /// receives the replayed login's output and is never returned to a COM caller.
        /// </summary>
        object g_data_in, g_data_out;
        /// <summary>
        /// Error text of the replayed login, raised by InicializaServer when that login returns 1.
        /// </summary>
        string g_Txterror;
        /// <summary>
        /// Endpoint arguments from the last Set_Appserver call, reused to rebuild the channel.
        /// </summary>
        string g_baseAddress;
        string g_serviceName;

        /// <summary>
        /// The service contract requires a session, so a new channel starts with no login. This
        /// rebuilds the channel from the stored arguments and replays the stored login. It needs
        /// Set_Appserver and ProgramLogin to have run first. A login result of 1, from a refusal or
        /// a communication failure, is reported as a COM error carrying its error text.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_baseAddress, g_serviceName);
            // The replayed login writes into the g_ fields, so its output never reaches the COM
            // caller.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        #region Provider

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData )
        {
            try
            {
                // FaultException derives from CommunicationException, so its catch must stay
                // first; otherwise a service-side fault would trigger a reconnect and send the
                // same delta again.
                object _value = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result becomes DBNull.Value, which COM interop marshals as a null variant
                // rather than an empty one.
                return _value == null ? DBNull.Value : _value ;
             }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // The retry runs inside the catch block, so if InicializaServer or the second call
                // throws, the later catch blocks do not see it and the exception leaves the method
                // unwrapped.
                InicializaServer();
                 object _value = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                 return _value == null ? DBNull.Value : _value ;
            }
            catch (TimeoutException)
            {
                // A timeout is handled like a communication failure here: reconnect, replay the
                // login and apply the delta once more.
                InicializaServer();
                object _value = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                 return _value == null ? DBNull.Value : _value ;
             }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData )
        {
            // A null command text is sent as an empty string.
            CommandText = CommandText == null ? "" : CommandText;
            Params      = Params is System.DBNull ? "" : Params;

            // Params reaches the service as an object array: an array passes through and any other
            // value is wrapped in a one-element array. For example DBNull becomes "" above and
            // then { "" }, the string "x" becomes { "x" }, and null becomes { null }.
            object[] _pParams = Params is object[] && !(Params is System.DBNull) ? (object[])Params : new object[1] { Params } ;
            
            try
            {
                // The service may update _pParams by reference, but that array is not copied back
                // to Params.
                object _Records = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _pParams, ref OwnerData);
                Params = "";//Registro ficticio para evitar se envie el query a parametro de nuevo

                return _Records;
             }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The retry sends the same adjusted arguments; RecsOut and OwnerData take the
                // values of this second call.
                object _Records = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _pParams, ref OwnerData);
                Params = "";//Registro ficticio para evitar se envie el query a parametro de nuevo

                return _Records;
            }
            catch (TimeoutException)
            {
                 InicializaServer();
                object _Records = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _pParams, ref OwnerData);
                Params = "";//Registro ficticio para evitar se envie el query a parametro de nuevo

                return _Records;
             }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            // This cast is outside the try: a Data value that is neither an array nor DBNull
            // throws InvalidCastException to the COM caller instead of a COMException, while null
            // passes through as a null array.
            object[] _Data = !(Data is System.DBNull) ? (object[])Data : new object[1] { "" };
            try
            {
                 return com.AS_DataRequest(ProviderName, _Data);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
             }
            catch (CommunicationException)
            {
                InicializaServer();
                // Only communication failures are retried here; a timeout is reported with the
                // inactivity text and the channel is left as it is.
                return com.AS_DataRequest(ProviderName, _Data);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
             }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                    // Takes no arguments, so nothing is adjusted; reconnect rules match
                    // AS_DataRequest.
                    return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
              }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }
         
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                // Row is forwarded unconverted; the contract lists object[] as a known type so an
                // array can travel in it.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message );
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // AS_Execute never reconnects: a communication failure is reported with its own
                // message rather than the inactivity text, and the call is not repeated.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message );
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        #region IKNmDefin Members

        /// <summary>
        /// These values are kept for InicializaServer. Each call aborts the previous channel, which
        /// may be faulted, then creates a new channel and assigns it to com.
        /// </summary>
        public void Set_Appserver(string baseAddress, string serviceName)
        {
            g_baseAddress = baseAddress;
            g_serviceName = serviceName;
            if (com != null)
                ((IClientChannel)com).Abort();
            com = new ServiceWrapper<ServiceReference.IGatewayService>(baseAddress, serviceName).Channel;
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {

            try
            {
                // The input is stored before the call, so even a login that fails is the one
                // InicializaServer later replays.
                g_data_in = p_data_in;
                object[] _p_data_out;
                // A non-array input throws InvalidCastException, which the final catch reports
                // with its message alone.
                int _outValue = com.ProgramLogin((object[])p_data_in, out _p_data_out, out p_txtError);
                p_data_out = _p_data_out;
                return _outValue;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // A communication failure or timeout here is not thrown. The method returns the
                // failed-login result 1, sets the output data to 0 and puts the exception text in
                // the error string, so InicializaServer raises it as a COM error.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            // A DBNull input is sent as { "" }; the cast is outside the try, so any other
            // non-array input throws InvalidCastException unwrapped.
            object[] _pDataIN = pDataIN is System.DBNull ? new object[1] { "" } : (object[])pDataIN;
            try
            {
                object[] _pDataOUT;
                int _outValue = com.Generic(_pDataIN, out _pDataOUT);
                pDataOUT = _pDataOUT;
                return _outValue;
             }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Generic does not reconnect; communication failures and timeouts both give the
                // type name followed by the inactivity text.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        #endregion

        #region Implementacion Generada por Kactus

        #region "Busqueda"
        public DateTime BuscarFechaServidor()
        {
            try
            {

                // The operations from here to AsignaEmpresa do not reconnect; failures are
                // reported as the exception type name, two spaces, and either the inactivity text
                // or the exception message.
                return com.BuscarFechaServidor();

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion
        #region "Funciones Generales"
        
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] _pDataOUT;
                // The array cast is inside the try, so a wrong input type comes back as a
                // COMException naming InvalidCastException.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out _pDataOUT);
                pDataOUT = _pDataOUT;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion
        #region "Kactus"
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The service result is returned as is; a non-array input is reported the same way
                // as in BuscarPathProgramaArreglo.
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion
        #region "Generales"
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                // The cast is inside the try, so a non-array input is reported as a COMException
                // with the type name. The retry paths cast the input again.
                object[] _pDataOUT;
                int _outValue = com.EjecutarSQL((object[])pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return _outValue;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and runs the statement once more; the second call's result, output
                // data and error text go to the caller, and as in AS_ApplyUpdates a failure here
                // is not wrapped.
                InicializaServer();

                object[] _pDataOUT;
                int _outValue = com.EjecutarSQL((object[])pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return _outValue;

            }
            catch (TimeoutException)
            {
                // A timeout takes the same reconnect-and-retry path as a communication failure.
                InicializaServer();

                object[] _pDataOUT;
                int _outValue = com.EjecutarSQL((object[])pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;
                return _outValue;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// Creates no channel; Set_Appserver must run before any service call.
        /// </summary>
        public KNmDefin()
        {
        }

        #region IDisposable Members
        void OnChannelFaulted(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Ends the session channel if one has been created.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // A faulted channel is aborted because Close on a faulted WCF channel throws;
                // otherwise Close ends the session normally.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }




        #endregion
    }
}
