/*
 * Exposes a remote WCF service to COM clients through KGnSclav, which implements both the COM
 * interface IKGnSclav and IAppServer and forwards each service operation to the channel held in
 * com. Set_Appserver must run first to create that channel, and ProgramLogin records the login
 * input. With those stored values, InicializaServer can later rebuild the channel and log in
 * again. Each forwarding method converts COM values such as DBNull or single objects into the
 * object arrays the contract expects and maps WCF exceptions to COMException. Some methods also
 * reconnect on CommunicationException or TimeoutException and then either repeat the call or
 * report the inactivity text.
 */
using System;

using System.Runtime.InteropServices;

using KactusDiscovery;


using Midas;
using System.ServiceModel;
using KGnSclavBD.ServiceReference;

namespace KGnSclavBD
{
    /// <summary>
    /// COM-visible contract for the operations callers reach through KGnSclav. Array-shaped
    /// parameters are typed object so COM variants can be passed, and the class casts them to
    /// object[] before calling the service.
    /// </summary>
    [ComVisible(true)]
    [Guid("CB5798A0-EB15-44C4-8EAC-4152A8467F70")]
    /// <summary>
    /// Nombre: <I> IKGnSclav </I>\n 
    /// Obejtivo:<I> Interface TCom para el accesso a los servicios WCF </I>\n 
    /// </summary>
    public interface IKGnSclav
    {
        #region M E T O D O S   I N T E R F A C E

        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa (object pDataIN);
        int EjecutarSQL(object pDataIN,out object pDataOUT, out string pStError);

        #endregion M E T O D O S   I N T E R F A C E
    }

    /// <summary>
    /// AutoDual publishes a class interface for all public methods, including the IAppServer ones,
    /// so COM clients created through the ProgId can call them as well as the IKGnSclav members.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("A105B674-34B1-4614-B167-AA41DED2F241")]
    [ProgId("KGnSclavBD.KGnSclav")]
    /// <summary>
    /// Nombre: <I> KGnSclav </I>\n 
    /// Obejtivo:<I> Implementa de manera completa el acceso a los servicios WCF </I>\n 
    /// </summary>
    public class KGnSclav : IDisposable, IKGnSclav, IAppServer
    {
        #region D E C L A C I O N   V A R I A B L E S   G L O B A L E S

        /// <summary>
        /// Current service channel, replaced by Set_Appserver. It is cast to IClientChannel for
        /// Abort, Close and State, so it must be a channel object rather than a plain
        /// implementation of the contract.
        /// </summary>
        private IKGnSclavWCF com;
        /// <summary>
        /// Inactivity text appended to the exception type name when a call fails with
        /// CommunicationException or TimeoutException, including the cases where the channel is
        /// rebuilt but the call is not repeated.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// g_data_in keeps the last login input seen by ProgramLogin; g_data_out and g_Txterror
        /// receive the results of the login that InicializaServer repeats.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Endpoint values last passed to Set_Appserver, replayed by InicializaServer when it
        /// rebuilds the channel.
        /// </summary>
        private string g_valueA;
        private string g_valueB;
        #endregion D E C L A C I O N   V A R I A B L E S   G L O B A L E S

        #region M E T O D O S   P R I V A D O S

        /// <summary>
        /// Rebuilds the channel from the stored Set_Appserver values and repeats ProgramLogin with
        /// the stored input, because the contract requires a session and a new channel opens a new
        /// session. A result of 1 becomes a COMException carrying the server's error text. Any
        /// other result, including the 0 that ProgramLogin returns on a communication failure or
        /// timeout, lets the caller continue.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            int rs = this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror);
            if (rs == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
           

            }

        /// <summary>
        /// Stores both values first so InicializaServer can replay them, then builds a wrapper from
        /// them and takes its Channel as the new com. The previous channel is aborted only after
        /// the new wrapper exists.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;

            KactusDiscovery.ServiceWrapper<IKGnSclavWCF> _CommService = new ServiceWrapper<IKGnSclavWCF>(valueA, valueB);
            // The channel being replaced, often a faulted one, is released.
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            com = _CommService.Channel;
          
        }

        void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        #endregion M E T O D O S   P R I V A D O S





        #region M E T O D O S   I N T E R F A C E     I A P P S E R V E R 

        /// <exception cref="System.Runtime.InteropServices.COMException"></exception>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // FaultException derives from CommunicationException, so it must be caught first.
            // Otherwise a server-side fault would trigger a reconnect and be reported with the
            // inactivity text instead of its own.
            try
            {
                object response = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, which COM interop hands back as a null
                // variant rather than an empty one.
                return response == null ? DBNull.Value : response;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Reconnects and logs in again, but does not send the delta a second time: the
                // server may already have applied it. The caller gets the inactivity text.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                // Timeouts take the same path as communication failures: reconnect, no resend,
                // inactivity text.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                // Any other failure keeps its own message, prefixed by the exception type name
                // with no separator between them.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <exception cref="System.Runtime.InteropServices.COMException"></exception>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // Normalises COM inputs before the call: a null CommandText becomes "", and a DBNull
            // Params becomes "" and then a one-element array. So Params = DBNull is sent as {""},
            // Params = 5 as {5}, and an object[] is passed as is.
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is System.DBNull)
            {
                Params = "";
            }

            object[] Temp;
            if (Params is object[])
            {
                Temp = (object[])Params;
            }
            else
            {
                Temp = new object[1];
                Temp[0] = Params;
            }

            try
            {
                object response = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Temp, ref OwnerData);
                // On success the caller's Params is reset to "", so values the service writes back
                // into Temp are not returned to COM.
                Params = "";
                return response;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // On a communication failure the channel is rebuilt and the request is sent once
                // more with the same normalised arguments. If InicializaServer or that second call
                // throws, the exception leaves the method unwrapped, because exceptions raised
                // inside a catch block are not handled by its sibling catch clauses.
                InicializaServer();
                object response = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Temp, ref OwnerData);
                Params = "";
                return response;
                
            }
            catch (TimeoutException ex)
            {
                // A timeout gets the same rebuild and single repeat as a communication failure.
                InicializaServer();
                object response = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Temp, ref OwnerData);
                Params = "";
                return response;
                
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <exception cref="System.Runtime.InteropServices.COMException"></exception>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            // The conversion runs before the try: DBNull becomes {""}, and any other Data must
            // already be an object[], otherwise the InvalidCastException leaves without being
            // turned into a COMException.
            object[] Temp;
            if (!(Data is System.DBNull))
            {
                Temp = (object[])Data;
            }
            else
            {
                Temp = new object[1];
                Temp[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, Temp);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Only a communication failure leads to a reconnect and one repeat; a timeout is
                // reported with the inactivity text and com is left as it is.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, Temp);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <exception cref="System.Runtime.InteropServices.COMException"></exception>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Same pattern as AS_DataRequest: one repeat after reconnecting, and an exception
                // from that repeat is not wrapped.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <exception cref="System.Runtime.InteropServices.COMException"></exception>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                // OwnerData is passed by ref again on the repeat, so the caller sees whatever the
                // second call writes into it.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <exception cref="System.Runtime.InteropServices.COMException"></exception>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                // The repeat reuses Row and RequestType unchanged; only the channel and its login
                // are new.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <exception cref="System.Runtime.InteropServices.COMException"></exception>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // A communication failure here is reported with the exception's own message,
                // without reconnecting and without the inactivity text, so com stays unchanged
                // until another method reconnects or Set_Appserver is called again.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion M E T O D O S   I N T E R F A C E     I A P P S E R V E R 




        // --> Métodos de la clase  "IKGnSclavWCF"
        #region M E T O D O S   W C F

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The raw input is stored before the cast so InicializaServer can send the same
                // login again; it is kept even if the cast or the call then fails.
                g_data_in = p_data_in;
                // p_data_in must be an object[]; anything else raises InvalidCastException, which
                // the last catch turns into a COMException carrying only its message.
                object[] data_in = (object[])p_data_in;
                
                object[] data_out;
                int rs = com.ProgramLogin(data_in, out data_out, out p_txtError);
                p_data_out = data_out;

                return rs;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Network failures and timeouts do not throw here: the method returns 0 with
                // p_data_out set to a boxed integer 0 and the exception message in p_txtError.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] data_in;
            // DBNull input is sent as {""}, and other input must be an object[]. The cast runs
            // before the try, so a failed cast is not wrapped.
            if (pDataIN is System.DBNull)
            {
                data_in = new object[1];
                data_in[0] = "";
            }
            else
            {
                data_in =(object[])pDataIN;
            }

            try
            {
                object[] data_out;
                int rs = com.Generic(data_in, out data_out);
                pDataOUT = data_out;
                return rs;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // No reconnect here: communication failures and timeouts are reported with the
                // inactivity text, and com is left as it is.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }


        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // These methods separate the type name from the text with two spaces, e.g.
                // "System.TimeoutException  El tiempo de inactividad…", whereas the IAppServer
                // methods join them directly.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // Nothing is returned, so success is known only by the absence of an exception.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast sits inside the try here, so a non-array pArrPrograma ends as a
                // COMException with the type name prefix.
                object[] miParam = (object[])pArrPrograma;
                object[] misParData;
                com.BuscarPathProgramaArreglo(miParam, pStParams,pStTipUsua,  pStCodUsua,  out misParData);
                // pDataOUT is assigned only after a successful call. Every failure path throws, so
                // the caller never reads an unassigned value.
                pDataOUT = misParData;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] miParam = (object[])pDataIN;
                // The integer from the service is returned unchanged; the wrapper gives it no
                // meaning of its own.
                return com.GenerarRMT(miParam);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
      
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] miParam = (object[])pDataIN;
                // The array is sent without reading anything back, and a failed cast of pDataIN is
                // wrapped like any other exception.
                com.AsignaEmpresa(miParam);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] miParam = (object[])pDataIN;
                object[] misPar;
                // When the service returns normally, its integer and pStError reach the caller as
                // they are, whatever their values; only exceptions are converted.
                int pintError = com.EjecutarSQL(miParam, out misPar, out pStError);
                pDataOUT = misPar;
                return pintError;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Reconnects and logs in again, but does not execute the statement a second time:
                // the server may already have run it. The caller gets the inactivity text.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                // A timeout does the same, unlike most other non-IAppServer methods.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        #region D I S P O S E

        /// <summary>
        /// Releases the current channel. Channels replaced earlier were aborted by Set_Appserver.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // Close on a faulted channel would throw, so a faulted channel is aborted and any
                // other state is closed gracefully.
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

        #endregion D I S P O S E

        #endregion M E T O D O S   W C F
    }



}
