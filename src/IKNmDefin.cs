/*
 * Declares the COM-visible contract that KNmDefin implements: channel setup, login, a generic call
 * and business operations, each taking loosely typed objects that the implementation casts to
 * object arrays before forwarding them to the service.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmDefinBD
{
    [Guid("2BED9F14-7892-4295-90EB-9E47F0035E94")]
    [ComVisible(true)]
    public interface IKNmDefin
    {

        void Set_Appserver(string baseAddress, string serviceName);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

    }

}
