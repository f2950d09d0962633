// Stand-in for Microsoft SQL Server: the server that the library's DAO (RalnoNex/src/DAO),
// the 001 ORM (VELDEVAN BDHelper/ScriptManager) and PelraNor's BDHelperSAC reach through
// System.Data.SqlClient; SQL Server itself is not available on this machine.
//
// It listens on 127.0.0.1 and speaks enough TDS 7.4 for System.Data.SqlClient: PRELOGIN (it
// answers that encryption is not supported, so connection strings must not ask for Encrypt=True),
// LOGIN7 with SQL authentication (any user and password), SQL batches, RPC sp_executesql and
// stored procedures, the transaction-manager requests of TransactionScope/SqlTransaction, and
// attention. Each catalog is a SQLite file <folder>/<catalog>.sqlite, created when a client first
// asks for it; a schema other than dbo (such as [App]) is a prefix of the table name in that same
// file ([App].[Info] is the table "App.Info"), so one transaction covers every schema. Each batch
// is parsed with ScriptDom and run statement by statement on SQLite (Interprete.cs, Traductor.cs).
// All sessions of a catalog share one SQLite connection (SQLite has one writer, and the DAO nests
// RequiresNew TransactionScopes on one thread), and transactions are SAVEPOINTs on it: a nested
// transaction commits into the one around it, and transactions of concurrent threads on the same
// catalog are not isolated from each other. BACKUP, RESTORE, sp_attach_db, KILL, USE and ALTER
// DATABASE answer with an error: those jobs run only against a real SQL Server on Windows.
//
// Start: dotnet run --project stubs/SqlServer -- <port> <folder>
// (port 0 picks a free one). When it is ready it prints one line:
//   SqlServer sustituto escuchando en 127.0.0.1:<port>
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SqlServer;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2 || !int.TryParse(args[0], out int puerto))
        {
            Console.Error.WriteLine("Uso: SqlServer <puerto> <carpeta de datos>");
            return 2;
        }
        var servidor = new Servidor(Path.GetFullPath(args[1]));
        var escucha = new TcpListener(IPAddress.Loopback, puerto);
        escucha.Start();
        Console.WriteLine($"SqlServer sustituto escuchando en 127.0.0.1:{((IPEndPoint)escucha.LocalEndpoint).Port}");
        Console.Out.Flush();
        int spid = 50;
        while (true)
        {
            var cliente = escucha.AcceptTcpClient();
            var sesion = new Sesion(servidor, cliente, Interlocked.Increment(ref spid));
            new Thread(sesion.Atender) { IsBackground = true }.Start();
        }
    }
}

/// <summary>
/// Una conexión de cliente: el saludo (PRELOGIN, LOGIN7) y luego sus peticiones, una a la vez.
/// Guarda lo que en SQL Server es estado de la sesión: @@IDENTITY, @@ROWCOUNT, NOCOUNT y la
/// transacción abierta (los SAVEPOINTs que le pertenecen).
/// </summary>
sealed class Sesion(Servidor servidor, TcpClient cliente, int spid)
{
    CanalTds canal;
    BaseDatos bd;
    long descriptor;

    public int Spid { get; } = spid;
    public long? Identidad { get; set; }
    public long FilasAfectadas { get; set; }
    public bool SinCuenta { get; set; }
    /// <summary>SAVEPOINTs de la transacción de esta sesión, del más externo al más interno.</summary>
    public List<string> Puntos { get; } = [];
    /// <summary>True cuando el cliente mandó ATTENTION (cancelación o tiempo agotado) a media ejecución.</summary>
    public bool Cancelado { get; private set; }

    /// <summary>
    /// Mientras corre una petición el cliente solo puede mandar ATTENTION; si llegó, la ejecución
    /// se detiene y la respuesta termina con DONE_ATTN.
    /// </summary>
    public void RevisarAtencion()
    {
        if (!Cancelado && cliente.Available > 0 && canal.Leer()?.Tipo == CanalTds.Atencion) Cancelado = true;
        if (Cancelado) throw new OperationCanceledException();
    }

    public void Atender()
    {
        using var _ = cliente;
        canal = new CanalTds(cliente.GetStream());
        try
        {
            while (canal.Leer() is { } m)
            {
                if (bd != null && (m.Estado & 0x08) != 0) Reiniciar((m.Estado & 0x10) == 0);
                switch (m.Tipo)
                {
                    case CanalTds.Prelogin: Prelogin(); break;
                    case CanalTds.Login7: Login(m.Datos); break;
                    case CanalTds.Lote: Responder(r => Lote(m.Datos, r)); break;
                    case CanalTds.Rpc: Responder(r => Rpc(m.Datos, r)); break;
                    case CanalTds.Transaccion: Responder(r => Transaccion(m.Datos, r)); break;
                    case CanalTds.Atencion:
                        {
                            var r = new Respuesta();
                            r.Fin(Respuesta.Done, Respuesta.Atencion, 0, 0);
                            canal.Escribir(CanalTds.Tabular, r.ToArray());
                            break;
                        }
                    default: return;
                }
            }
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException) { }
        finally
        {
            if (bd != null) lock (bd.Candado) RevertirTodo();
        }
    }

    /// <summary>Revierte la transacción abierta de la sesión, si la hay.</summary>
    public void RevertirTodo()
    {
        if (Puntos.Count > 0) bd.RevertirPunto(Puntos[0]);
        Puntos.Clear();
    }

    /// <summary>RESETCONNECTION del pool: estado de sesión limpio; la transacción se revierte salvo
    /// que el cliente pida conservarla (RESETCONNECTIONSKIPTRAN).</summary>
    void Reiniciar(bool revertir)
    {
        SinCuenta = false;
        Identidad = null;
        FilasAfectadas = 0;
        if (revertir) lock (bd.Candado) RevertirTodo();
    }

    void Responder(Action<Respuesta> trabajo)
    {
        var r = new Respuesta();
        lock (bd.Candado)
        {
            try { trabajo(r); }
            catch (OperationCanceledException) { }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                r.Mensaje(50000, 16, "Error interno del sustituto de SQL Server: " + e.Message);
            }
        }
        if (Cancelado) { r.Fin(Respuesta.Done, Respuesta.Atencion, 0, 0); Cancelado = false; }
        else if (!r.CerrarUltimoDone()) r.Fin(Respuesta.Done, r.HuboError ? Respuesta.ConError : (ushort)0, 0, 0);
        canal.Escribir(CanalTds.Tabular, r.ToArray());
    }

    void Prelogin()
    {
        // VERSION, ENCRYPTION (ENCRYPT_NOT_SUP), INSTOPT, THREADID, MARS y el terminador.
        var b = new MemoryStream();
        byte[][] valores = [[16, 0, 0x0F, 0xA3, 0, 0], [0x02], [0x00], [], [0x00]];
        int desplazamiento = valores.Length * 5 + 1;
        for (byte i = 0; i < valores.Length; i++)
        {
            b.WriteByte(i);
            b.WriteByte((byte)(desplazamiento >> 8)); b.WriteByte((byte)desplazamiento);
            b.WriteByte(0); b.WriteByte((byte)valores[i].Length);
            desplazamiento += valores[i].Length;
        }
        b.WriteByte(0xFF);
        foreach (var v in valores) b.Write(v);
        canal.Escribir(CanalTds.Tabular, b.ToArray());
    }

    void Login(byte[] datos)
    {
        var l = new LectorTds(datos, 8);
        int tamanoPaquete = l.Int();
        string Texto(int posicion)
        {
            var x = new LectorTds(datos, posicion);
            int desplazamiento = x.UShort(), largo = x.UShort();
            return new LectorTds(datos, desplazamiento).Unicode(largo);
        }
        string catalogo = Texto(68);
        if (string.IsNullOrWhiteSpace(catalogo)) catalogo = "master";
        bd = servidor.Abrir(catalogo);
        if (tamanoPaquete < 512 || tamanoPaquete > 32767) tamanoPaquete = 4096;

        var r = new Respuesta();
        r.CambioEntorno(1, catalogo, "master");
        r.Mensaje(5701, 0, $"Changed database context to '{catalogo}'.");
        r.CambioIntercalacion();
        r.CambioEntorno(2, "us_english", "");
        r.Mensaje(5703, 0, "Changed language setting to us_english.");
        r.LoginAck();
        r.CambioEntorno(4, tamanoPaquete.ToString(), "4096");
        r.Fin(Respuesta.Done, 0, 0, 0);
        canal.Escribir(CanalTds.Tabular, r.ToArray());
        canal.TamanoPaquete = tamanoPaquete;
    }

    void Lote(byte[] datos, Respuesta r)
    {
        var l = new LectorTds(datos);
        l.SaltarEncabezados();
        string sql = Encoding.Unicode.GetString(datos, l.Posicion, datos.Length - l.Posicion);
        new Interprete(this, bd, r).EjecutarLote(sql, null, false);
    }

    /// <summary>
    /// RPC: sp_executesql (el texto, la declaración de parámetros y sus valores) o un
    /// procedimiento guardado llamado por nombre (CommandType.StoredProcedure).
    /// </summary>
    void Rpc(byte[] datos, Respuesta r)
    {
        var l = new LectorTds(datos);
        l.SaltarEncabezados();
        int largo = l.UShort();
        string procedimiento = largo == 0xFFFF ? (l.UShort() == 10 ? "sp_executesql" : "") : l.Unicode(largo);
        l.UShort();
        var parametros = new List<(string nombre, bool salida, bool omitido, object valor, Tipo tipo)>();
        while (!l.Fin && l.Posicion < datos.Length)
        {
            string nombre = l.BVarchar();
            byte estado = l.Byte();
            var (valor, tipo) = l.Parametro();
            parametros.Add((nombre, (estado & 0x01) != 0, (estado & 0x02) != 0, valor, tipo));
        }
        var interprete = new Interprete(this, bd, r);
        int retorno = 0;
        try
        {
            if (procedimiento.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                string texto = parametros[0].valor as string ?? "";
                string declaracion = parametros.Count > 1 ? parametros[1].valor as string ?? "" : "";
                var declarados = Declaraciones(declaracion);
                var valores = new List<(string, string, object)>();
                foreach (var (nombre, tipo) in declarados)
                {
                    var p = parametros.Skip(2).FirstOrDefault(x => x.nombre.Equals(nombre, StringComparison.OrdinalIgnoreCase));
                    if (p.nombre == null || p.omitido)
                        throw new ErrorSql(8178, $"The parameterized query '({declaracion})' expects the parameter '{nombre}', which was not supplied.");
                    valores.Add((nombre, tipo, Tipos.ASqlite(p.valor)));
                }
                interprete.EjecutarLote(texto, valores, true);
            }
            else
            {
                // Los valores OUTPUT van después de RETURNSTATUS, como los manda SQL Server.
                var salidas = new List<Action>();
                var argumentos = parametros.Select((p, i) => new Argumento(
                    p.nombre == "" ? null : p.nombre,
                    Tipos.ASqlite(p.valor),
                    p.salida ? v => salidas.Add(() => r.ValorRetorno(i, p.nombre, p.tipo, Tipos.ATds(v, p.tipo))) : null)).ToList();
                string nombre = Catalogo.NombreObjeto(procedimiento);
                retorno = interprete.EjecutarProcedimiento(nombre, argumentos);
                r.EstadoRetorno(retorno);
                foreach (var s in salidas) s();
                r.Fin(Respuesta.DoneProc, 0, 0, 0);
                return;
            }
        }
        catch (ErrorSql e)
        {
            r.Mensaje(e.Numero, e.Clase, e.Message, procedimiento, e.Linea);
        }
        catch (Microsoft.Data.Sqlite.SqliteException e)
        {
            var error = Interprete.Traducir(e);
            r.Mensaje(error.Numero, error.Clase, error.Message, procedimiento);
        }
        r.EstadoRetorno(retorno);
        r.Fin(Respuesta.DoneProc, r.HuboError ? Respuesta.ConError : (ushort)0, 0, 0);
    }

    /// <summary>Nombres y tipos de "@a int, @b nvarchar(50) OUTPUT".</summary>
    static List<(string nombre, string tipo)> Declaraciones(string declaracion)
    {
        var lista = new List<(string, string)>();
        int nivel = 0, inicio = 0;
        for (int i = 0; i <= declaracion.Length; i++)
        {
            if (i < declaracion.Length && declaracion[i] == '(') nivel++;
            if (i < declaracion.Length && declaracion[i] == ')') nivel--;
            if (i < declaracion.Length && (declaracion[i] != ',' || nivel > 0)) continue;
            var partes = declaracion[inicio..i].Trim().Split((char[])[' ', '\t', '\r', '\n'], 2, StringSplitOptions.RemoveEmptyEntries);
            if (partes.Length == 2)
            {
                string tipo = partes[1].Trim();
                if (tipo.EndsWith(" output", StringComparison.OrdinalIgnoreCase) || tipo.EndsWith(" out", StringComparison.OrdinalIgnoreCase))
                    tipo = tipo[..tipo.LastIndexOf(' ')].Trim();
                lista.Add((partes[0], tipo.Replace("(max)", "(-1)", StringComparison.OrdinalIgnoreCase)));
            }
            inicio = i + 1;
        }
        return lista;
    }

    /// <summary>
    /// Petición del administrador de transacciones: BEGIN abre un SAVEPOINT y devuelve su
    /// descriptor en un ENVCHANGE; COMMIT y ROLLBACK cierran la transacción de la sesión.
    /// </summary>
    void Transaccion(byte[] datos, Respuesta r)
    {
        var l = new LectorTds(datos);
        l.SaltarEncabezados();
        int tipo = l.UShort();
        var actual = BitConverter.GetBytes(descriptor);
        switch (tipo)
        {
            case 5:
                Puntos.Add(bd.AbrirPunto());
                descriptor = ((long)Spid << 32) | (uint)bd.NuevoNumero();
                r.CambioEntornoBinario(8, BitConverter.GetBytes(descriptor), []);
                break;
            case 7:
                if (Puntos.Count == 0 || !bd.PuntoAbierto(Puntos[0]))
                {
                    Puntos.Clear();
                    r.Mensaje(3902, 16, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                    break;
                }
                for (int i = Puntos.Count - 1; i >= 0; i--) bd.ConfirmarPunto(Puntos[i]);
                Puntos.Clear();
                r.CambioEntornoBinario(9, [], actual);
                break;
            case 8:
                RevertirTodo();
                r.CambioEntornoBinario(10, [], actual);
                break;
            case 9:
                break;
            default:
                r.Mensaje(40002, 16, $"El sustituto de SQL Server no admite la petición de transacción {tipo} (transacciones distribuidas).");
                break;
        }
        r.Fin(Respuesta.Done, r.HuboError ? Respuesta.ConError : (ushort)0, 0, 0);
    }
}
