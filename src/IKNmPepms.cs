/*
 * Declares the COM-visible contract that the KNmPepms class implements: choosing the server,
 * program login, generic calls, reading the server date, and query or processing calls.
 * Array-typed data travels through these members as plain object values.
 */
namespace KNmPepmsBD
{
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(true), GuidAttribute("F4BB6F77-BDE9-4258-B4DB-DC48854046F3")]
	public interface IKNmPepms 
	{

        #region ENVIO__RECEPCION_DATOS_KACTUS
        /// <summary>
        /// Call this before any other member, because the implementing class creates its service
        /// channel here.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);

        #region CONSULTAS
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        int Progreso(object pDataIn, out object pDataOut, out string pStError);
        #endregion
        #endregion
    }
}
