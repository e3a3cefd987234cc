/*
 * Runs one client session against the application server named by the first two arguments. It logs
 * in with the next two arguments and returns early when the login code is not zero. It then reads
 * the server date, chooses company 01, adds two rows to the Clientes provider, reads them back and
 * runs one SQL text, printing each result.
 */
using System;
using KNmDefinBD;

namespace Example
{
    /// <summary>
    /// What a COM client does: Example.exe baseAddress serviceName user password
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            KNmDefin server = new KNmDefin();
            server.Set_Appserver(args[0], args[1]);

            object loginOut;
            string error;
            int login = server.ProgramLogin(new object[] { args[2], args[3] }, out loginOut, out error);
            // On a zero code the first item of loginOut is printed; otherwise the error text is
            // printed and Main returns next.
            Console.WriteLine("ProgramLogin: {0} {1}", login, login == 0 ? ((object[])loginOut)[0] : error);
            if (login != 0)
                return;
            Console.WriteLine("BuscarFechaServidor: {0}", server.BuscarFechaServidor());
            server.AsignaEmpresa(new object[] { "01" });

            int errors, records;
            object owner = null, parameters = DBNull.Value;
            server.AS_ApplyUpdates("Clientes", "1;Ana", 0, out errors, ref owner);
            server.AS_ApplyUpdates("Clientes", "2;Luis", 0, out errors, ref owner);
            object rows = server.AS_GetRecords("Clientes", -1, out records, 0, "", ref parameters, ref owner);
            Console.WriteLine("AS_GetRecords: {0} rows\n{1}", records, rows);

            object sqlOut;
            int sqlResult = server.EjecutarSQL(new object[] { "SELECT 1" }, out sqlOut, out error);
            Console.WriteLine("EjecutarSQL: {0} {1}", sqlResult, ((object[])sqlOut)[0]);
            server.Dispose();
        }
    }
}
