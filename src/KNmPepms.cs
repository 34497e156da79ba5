/*
 * Exposes a COM object that forwards each data-provider and application call to a WCF channel held
 * in com, casting object arguments to object arrays for the service and passing the results back.
 * Set_Appserver must run first, since it stores the host and port and opens the channel.
 * ProgramLogin stores its input so that InicializaServer can later rebuild the channel and log in
 * again with the same data. Some methods react to communication or timeout errors by calling
 * InicializaServer and retrying once, while others report the error or return 0. Service faults
 * and other errors from the first attempt reach the COM caller as COMException, but errors raised
 * during a retry pass through unchanged.
 */
namespace KNmPepmsBD {
    using System;
    using System.Runtime.InteropServices;
    using System.ServiceModel;	
	using KNmPepmsBD.ServiceReference;
	
	[ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), ProgId("KNmPepmsBD.KNmPepms"), GuidAttribute("494699F7-9911-47A9-A527-A8257A4FFC27")]
	public class KNmPepms : IKNmPepms, Midas.IAppServer, IDisposable
	{
		/// <summary>
		/// Service channel. It is null until Set_Appserver runs and is replaced each time
		/// InicializaServer reconnects.
		/// </summary>
		private IAppServerWcfContract com;
		/// <summary>
		/// Input of the latest ProgramLogin call, which InicializaServer sends again when it logs
		/// in after reconnecting.
		/// </summary>
		private object g_data_in;
		/// <summary>
		/// Output and error text of the replayed login. Only g_Txterror is read, to build the
		/// exception when that login returns 1.
		/// </summary>
		private object g_data_out;
		private string g_Txterror;
		/// <summary>
		/// Host and port from the last Set_Appserver call, kept so the channel can be rebuilt.
		/// </summary>
		private string g_host;
		private string g_port;
		/// <summary>
		/// Text appended to the exception type name when a communication or timeout error is
		/// reported rather than retried.
		/// </summary>
		private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

		#region COMPONENTES
		#region COMPONENTES_DEL_DATA-AWARE
		
		/// <summary>
		/// A null result from the service is returned as DBNull.Value. A communication or timeout
		/// error triggers one reconnect and one retry, and any failure during that retry, including
		/// the re-login COMException, propagates as it is.
		/// </summary>
		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			object response;
			try 		
			{
				response = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				
				if (response == null) 
					return DBNull.Value; 
				else
					return response;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // FaultException is a CommunicationException, so it is caught first. Without this
                // clause, service faults would go through the reconnect path instead of passing
                // only their message.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
			{
				// The channel is rebuilt and the login replayed before the single retry, and
				// ErrorCount and OwnerData come from that retry.
				InicializaServer();
				response = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				
				if (response == null) 
					return DBNull.Value; 
				else
					return response;
			}
			catch (TimeoutException)
			{
				InicializaServer();
				response = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				
				if (response == null) 
					return DBNull.Value; 
				else
					return response;
			}
			catch (Exception e)
			{
				// The type name is joined to the message with no separator, so an
				// InvalidCastException gives "System.InvalidCastException" followed directly by
				// the message text.
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}

		/// <summary>
		/// Normalises the inputs before the call. A null CommandText becomes an empty string, and a
		/// DBNull Params becomes an empty string that is then wrapped in an array.
		/// </summary>
		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
		{
			object retorno;
			if (CommandText == null) 
				CommandText = "";

			if (Params is DBNull) 
				Params = "";

			// Any Params that is not an array is wrapped, so a scalar 5 is sent as { 5 } and a
			// DBNull as a one-element array holding an empty string.
			object[] arrParametros =  (Params is Object[])?(Object[]) Params : new Object[1] {Params};	

			try
            {	
				retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParametros, ref OwnerData);
				// Params is always reset to an empty string after a successful call. Values the
				// server returns through arrParametros are not copied back to the caller.
				Params = "";
				
				return retorno;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
			{ 
				// Same reconnect-and-retry path as AS_ApplyUpdates. RecsOut comes from the retried
				// call.
				InicializaServer(); 
				retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParametros, ref OwnerData);
				Params = "";
				
				return retorno;
			}
			catch (TimeoutException)
			{
				InicializaServer();
				retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParametros, ref OwnerData);
				Params = "";
				
				return retorno;
			}
			catch (Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Data must be DBNull or an object array. Any other type fails the cast before the try
		/// block, so the InvalidCastException reaches the caller without COMException wrapping.
		/// </summary>
		public object AS_DataRequest(string ProviderName, object Data)
		{
			object[] arrParametros;

			if (!(Data is DBNull)) 
				arrParametros =  (Object[])Data;
			else
			{
				arrParametros = new Object[1];
				arrParametros[0] = "";
			}
			
			try
            {	
                return com.AS_DataRequest(ProviderName, arrParametros);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
			{
				InicializaServer();
                // Only a communication error is retried, once, after reconnecting.
                return com.AS_DataRequest(ProviderName, arrParametros);
			}
			catch (TimeoutException time)
			{
                // A timeout is not retried here. The caller gets the type name followed directly
                // by the inactivity message.
                throw new System.Runtime.InteropServices.COMException(time.GetType().FullName + Message);
            }
			catch (Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Same error handling as AS_DataRequest: one retry after a communication error, and the
		/// inactivity message after a timeout.
		/// </summary>
		public object AS_GetProviderNames()
		{
			try
            {	
				return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
			{
				InicializaServer();
				return com.AS_GetProviderNames();
			}
			catch (TimeoutException time)
			{
                throw new System.Runtime.InteropServices.COMException(time.GetType().FullName + Message);
            }
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}

		/// <summary>
		/// Same retry rules as AS_GetProviderNames, with OwnerData passed by reference to the
		/// service call.
		/// </summary>
		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			try
            {	
				return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
			{
				InicializaServer();
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (TimeoutException time)
			{
                throw new System.Runtime.InteropServices.COMException(time.GetType().FullName + Message);
            }
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}

		/// <summary>
		/// Same retry rules as AS_GetProviderNames.
		/// </summary>
		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			try
            {	
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
			{ 
				InicializaServer();
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (TimeoutException time)
			{
                throw new System.Runtime.InteropServices.COMException(time.GetType().FullName + Message);
            }
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}

		/// <summary>
		/// No error path retries. Communication errors pass on only their message, while timeouts
		/// give the type name plus the inactivity message.
		/// </summary>
		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			try
            {
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
			{
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
			catch (TimeoutException time)
			{
                throw new System.Runtime.InteropServices.COMException(time.GetType().FullName + Message);
            }
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}
		#endregion

        #region Envio_Recepcion_Datos_Kactus

        /// <summary>
        /// Communication and timeout errors are not thrown. They are reported as a return of 0,
        /// with p_data_out set to the integer 0 and the message in p_txtError.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            object[] tempDataOut;
            int iResp;

            try		
			{ 
				// Stored before the cast below, so even an input that fails the cast becomes the
				// data a later reconnect replays.
				g_data_in = p_data_in;
				object[] tempDataIn =  (Object[]) p_data_in;
                	
                iResp = com.ProgramLogin(tempDataIn, out tempDataOut, out p_txtError);
                p_data_out = tempDataOut;
                return iResp;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException messageEx)
			{
				// InicializaServer treats only a return of 1 as failure, so a login that fails
				// here during a reconnect does not stop the caller's retry.
				p_data_out = 0;
                p_txtError = messageEx.Message;
                return 0;
            }
			catch (TimeoutException timeEx)
			{
				p_data_out = 0;
                p_txtError = timeEx.Message;
                return 0;
            }
			catch (Exception ex)
			{
				// Unlike most other methods, only the message is kept, without the exception type
				// name.
				throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

		/// <summary>
		/// A DBNull input becomes a one-element array holding an empty string. Any other value is
		/// cast outside the try block, so a non-array argument raises an unwrapped
		/// InvalidCastException. No error path retries.
		/// </summary>
		public int Generic(object pDataIN, out object pDataOUT) 
        {
            object[] tempDataIn;
			object[] tempDataOut; 
			int iResp;

			if (pDataIN is DBNull)
			{
				tempDataIn = new Object[1];
				tempDataIn[0] = "";
			}
			else
				tempDataIn = (Object[]) pDataIN;

			try		
			{ 
                iResp = com.Generic(tempDataIn, out tempDataOut);
				pDataOUT = tempDataOut;
				return iResp;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException messageEx)
			{
                // Communication errors and timeouts both end with the type name followed directly
                // by the inactivity message.
                throw new System.Runtime.InteropServices.COMException(messageEx.GetType().FullName + Message);
            }
			catch (TimeoutException timeEx)
			{
                throw new System.Runtime.InteropServices.COMException(timeEx.GetType().FullName + Message);
            }
            catch (Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
		}


        /// <summary>
        /// None of the error paths retry. Type name and message are joined by two spaces, for
        /// example "System.TimeoutException" followed by two spaces and the inactivity message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException co)
            {
                throw new System.Runtime.InteropServices.COMException(co.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException time)
            {
                throw new System.Runtime.InteropServices.COMException(time.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Same error handling as BuscarFechaServidor, for a call that returns nothing.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException co)
            {
                throw new System.Runtime.InteropServices.COMException(co.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException time)
            {
                throw new System.Runtime.InteropServices.COMException(time.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// pArrPrograma is cast inside the try block, so a non-array argument comes back as a
        /// COMException that names InvalidCastException. pDataOUT receives the service's array only
        /// on success.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try	
			{ 
                object[] tempArrPrograma = (Object[])pArrPrograma;
                object[] sqlDataOut;
                com.BuscarPathProgramaArreglo(tempArrPrograma, pStParams, pStTipUsua, pStCodUsua, out sqlDataOut);
                pDataOUT = sqlDataOut;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException co)
            {
                throw new System.Runtime.InteropServices.COMException(co.GetType().FullName + "  " + this.Message);
            }
            catch(TimeoutException time)
            {
                throw new System.Runtime.InteropServices.COMException(time.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Same pattern as BuscarPathProgramaArreglo: the cast is inside the try block and no error
        /// path retries.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] tempDataIn = (Object[])pDataIN;
                return com.GenerarRMT(tempDataIn);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException co)
            {
                throw new System.Runtime.InteropServices.COMException(co.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException time)
            {
                throw new System.Runtime.InteropServices.COMException(time.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// No result is returned, and errors are reported exactly as in GenerarRMT.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try	
			{ 
                object[] tempDataIn = (Object[])pDataIN;
                com.AsignaEmpresa(tempDataIn);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException co)
            {
                throw new System.Runtime.InteropServices.COMException(co.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException time)
            {
                throw new System.Runtime.InteropServices.COMException(time.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #region Consultas

        /// <summary>
        /// A communication or timeout error leads to one reconnect, after which the input is cast
        /// again and the query is sent once more.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
		{
			try
			{
                object[] tempDataIn = (object[])pDataIN;

                int iResp = com.EjecutarSQL(tempDataIn, out object[] tempDataOut, out pStError);
				pDataOUT = tempDataOut;
							
				return iResp;
			}
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // If the replayed login returns 1, InicializaServer throws a COMException from
                // this catch block and the retry never runs.
                InicializaServer();

                object[] tempDataIn2 = (object[])pDataIN;
                int iResp2 = com.EjecutarSQL(tempDataIn2, out object[] tempDataOut, out pStError);
                pDataOUT = tempDataOut;

                return iResp2;
            }
            catch (TimeoutException)
            {
                InicializaServer();

                object[] tempDataIn2 = (object[])pDataIN;
                int iResp2 = com.EjecutarSQL(tempDataIn2, out object[] tempDataOut, out pStError);
                pDataOUT = tempDataOut;

                return iResp2;
            }
            catch (Exception ex)
			{
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
		}

		/// <summary>
		/// No retry. Communication and timeout errors return 0, with pDataOut set to the integer 0
		/// and the message in pStError, as ProgramLogin does.
		/// </summary>
		public int Procesar(object pDataIn, out object pDataOut, out string pStError)
		{
           object[] sqlDataIn;
			object[] sqlDataOut;
			int iResp;

			try		
			{ 
				sqlDataIn = (Object[]) pDataIn;
				iResp = com.Procesar(sqlDataIn, out sqlDataOut, out pStError);
				pDataOut = sqlDataOut;

				return iResp;
			}
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException messageEx)
			{
				pDataOut = 0;
				pStError = messageEx.Message;
				return 0;
            }
			catch (TimeoutException timeEx)
			{
				pDataOut = 0;
				pStError = timeEx.Message;
				return 0;
            }
			catch (Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }    
        }

		/// <summary>
		/// Same reconnect-and-retry path as EjecutarSQL. Other errors report the type name and
		/// message separated by two spaces.
		/// </summary>
		public int Progreso(object pDataIn, out object pDataOut, out string pStError)
		{
           object[] sqlDataIn;
			object[] sqlDataOut;
			int iResp;

			try		
			{ 
				sqlDataIn = (Object[]) pDataIn;
				iResp = com.Progreso(sqlDataIn, out sqlDataOut, out pStError);
				pDataOut = sqlDataOut;
							
				return iResp;
			}
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
			{
				InicializaServer();

                object[] sqlDataIn2 = (Object[]) pDataIn;
                int iResp2 = com.Progreso(sqlDataIn2, out sqlDataOut, out pStError);
                pDataOut = sqlDataOut;

                return iResp2;
            }
			catch(TimeoutException)
			{
				InicializaServer();

                object[] sqlDataIn2 = (Object[]) pDataIn;
                int iResp2 = com.Progreso(sqlDataIn2, out sqlDataOut, out pStError);
                pDataOut = sqlDataOut;

                return iResp2;
            }
			catch (Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }   
		}
        #endregion
        #endregion

        #region Inicializar_canal_WCF
		/// <summary>
		/// Rebuilds the channel from the stored host and port, then replays the stored login. The
		/// order matters because the login must travel over the new channel. A result of 1 raises a
		/// COMException carrying the login's error text, while a result of 0 lets the caller
		/// continue to its retry.
		/// </summary>
		private void InicializaServer()
		{
            this.Set_Appserver(g_host, g_port);

            if(ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }

		/// <summary>
		/// The two values are kept so InicializaServer can rebuild the channel with them. The
		/// previous channel is closed, or aborted when faulted, before it is replaced.
		/// </summary>
		public void Set_Appserver(string valueA, string valueB)
		{
			g_host = valueA;
			g_port = valueB;
            // Only closes the old channel. The object stays usable because com is reassigned on
            // the next line.
            this.Dispose();
            // The new channel comes from a ServiceWrapper built with the same two values that were
            // just stored.
            this.com = new KactusDiscovery.ServiceWrapper<IAppServerWcfContract>(valueA, valueB).Channel;
        }

		private void OnChannelFaulted(object sender, EventArgs e)
		{
			return;
		}

		/// <summary>
		/// A faulted channel is aborted because calling Close on a faulted WCF channel throws. A
		/// channel in any other state is closed normally.
		/// </summary>
		public void Dispose()
		{
			if (com != null)
			{
				if (((IClientChannel)this.com).State == CommunicationState.Faulted)
					((IClientChannel)this.com).Abort();
				else ((IClientChannel)this.com).Close();
			}
        }
        #endregion
        #endregion
    }
}
