// Part of the SQL Server stand-in (see Program.cs): the TDS 7.4 wire format, that is the packets
// and the tokens that System.Data.SqlClient reads and writes.
using System.Buffers.Binary;
using System.Text;

namespace SqlServer;

/// <summary>
/// Clase de tipo de una columna, parámetro o valor de retorno tal como viaja por TDS.
/// </summary>
enum Clase { Entero, Bit, Decimal, Flotante, Texto, FechaHora, Guid, Binario }

/// <summary>
/// Tipo de una columna: la clase y, según la clase, su largo en bytes (enteros) o su precisión y
/// escala (decimales).
/// </summary>
sealed record Tipo(Clase Clase, int Largo = 0, byte Precision = 0, byte Escala = 0)
{
    public static readonly Tipo Int = new(Clase.Entero, 4);
    public static readonly Tipo BigInt = new(Clase.Entero, 8);
    public static readonly Tipo Texto = new(Clase.Texto);
    public static readonly Tipo Flotante = new(Clase.Flotante);
    public static readonly Tipo FechaHora = new(Clase.FechaHora);
    public static readonly Tipo Binario = new(Clase.Binario);
}

/// <summary>
/// Un mensaje TDS de entrada: tipo de paquete, estado del primer paquete y los datos unidos.
/// </summary>
sealed record MensajeTds(byte Tipo, byte Estado, byte[] Datos);

/// <summary>
/// Lee y escribe mensajes TDS (encabezado de 8 bytes por paquete) sobre la conexión del cliente.
/// </summary>
sealed class CanalTds(Stream flujo)
{
    public const byte Lote = 0x01, Rpc = 0x03, Tabular = 0x04, Atencion = 0x06, Transaccion = 0x0E, Login7 = 0x10, Prelogin = 0x12;

    public int TamanoPaquete { get; set; } = 4096;

    /// <summary>Devuelve el siguiente mensaje completo o null si el cliente cerró.</summary>
    public MensajeTds Leer()
    {
        var datos = new MemoryStream();
        byte tipo = 0, estadoInicial = 0;
        bool primero = true;
        var encabezado = new byte[8];
        while (true)
        {
            if (!LeerExacto(encabezado)) return null;
            int largo = BinaryPrimitives.ReadUInt16BigEndian(encabezado.AsSpan(2));
            var cuerpo = new byte[largo - 8];
            if (!LeerExacto(cuerpo)) return null;
            if (primero) { tipo = encabezado[0]; estadoInicial = encabezado[1]; primero = false; }
            datos.Write(cuerpo);
            if ((encabezado[1] & 0x01) != 0) return new MensajeTds(tipo, estadoInicial, datos.ToArray());
        }
    }

    bool LeerExacto(byte[] buffer)
    {
        int leidos = 0;
        while (leidos < buffer.Length)
        {
            int n;
            try { n = flujo.Read(buffer, leidos, buffer.Length - leidos); }
            catch (IOException) { return false; }
            if (n == 0) return false;
            leidos += n;
        }
        return true;
    }

    /// <summary>Envía los datos como un mensaje partido en paquetes del tamaño negociado.</summary>
    public void Escribir(byte tipo, byte[] datos)
    {
        int maximo = TamanoPaquete - 8;
        int posicion = 0;
        byte id = 1;
        do
        {
            int trozo = Math.Min(maximo, datos.Length - posicion);
            bool ultimo = posicion + trozo >= datos.Length;
            var paquete = new byte[trozo + 8];
            paquete[0] = tipo;
            paquete[1] = (byte)(ultimo ? 0x01 : 0x00);
            BinaryPrimitives.WriteUInt16BigEndian(paquete.AsSpan(2), (ushort)paquete.Length);
            BinaryPrimitives.WriteUInt16BigEndian(paquete.AsSpan(4), 51);
            paquete[6] = id++;
            Array.Copy(datos, posicion, paquete, 8, trozo);
            flujo.Write(paquete);
            posicion += trozo;
        } while (posicion < datos.Length);
        flujo.Flush();
    }
}

/// <summary>
/// Lector de los datos de un mensaje de entrada (enteros little-endian, cadenas UCS-2, y los
/// TYPE_INFO y valores de los parámetros RPC).
/// </summary>
sealed class LectorTds(byte[] datos, int posicion = 0)
{
    public int Posicion = posicion;
    public bool Fin => Posicion >= datos.Length;

    public byte Byte() => datos[Posicion++];
    public ushort UShort() { var v = BinaryPrimitives.ReadUInt16LittleEndian(datos.AsSpan(Posicion)); Posicion += 2; return v; }
    public int Int() { var v = BinaryPrimitives.ReadInt32LittleEndian(datos.AsSpan(Posicion)); Posicion += 4; return v; }
    public long Long() { var v = BinaryPrimitives.ReadInt64LittleEndian(datos.AsSpan(Posicion)); Posicion += 8; return v; }
    public byte[] Bytes(int n) { var v = datos.AsSpan(Posicion, n).ToArray(); Posicion += n; return v; }
    public string Unicode(int caracteres) => Encoding.Unicode.GetString(Bytes(caracteres * 2));
    public string BVarchar() => Unicode(Byte());

    /// <summary>Salta ALL_HEADERS (TDS 7.2+) al inicio de un lote, RPC o petición de transacción.</summary>
    public void SaltarEncabezados() => Posicion += Int();

    /// <summary>
    /// Lee el TYPE_INFO y el valor de un parámetro RPC y devuelve el valor como tipo .NET (null si
    /// es NULL) y el tipo con el que se devolvería.
    /// </summary>
    public (object valor, Tipo tipo) Parametro()
    {
        byte codigo = Byte();
        switch (codigo)
        {
            case 0x30: return (Byte(), new Tipo(Clase.Entero, 1));
            case 0x34: return ((short)UShort(), new Tipo(Clase.Entero, 2));
            case 0x38: return (Int(), Tipo.Int);
            case 0x7F: return (Long(), Tipo.BigInt);
            case 0x32: return (Byte() != 0, new Tipo(Clase.Bit, 1));
            case 0x3E: return (BitConverter.Int64BitsToDouble(Long()), Tipo.Flotante);
            case 0x3D: return (FechaHora(8), Tipo.FechaHora);
            case 0x26:
                {
                    Byte();
                    int n = Byte();
                    object v = n switch { 0 => null, 1 => (object)(long)Byte(), 2 => (short)UShort(), 4 => Int(), _ => Long() };
                    return (v, new Tipo(Clase.Entero, n == 0 ? 4 : n));
                }
            case 0x68: { Byte(); int n = Byte(); return (n == 0 ? null : Byte() != 0, new Tipo(Clase.Bit, 1)); }
            case 0x6D:
                {
                    Byte();
                    int n = Byte();
                    object v = n switch { 0 => null, 4 => (double)BitConverter.Int32BitsToSingle(Int()), _ => BitConverter.Int64BitsToDouble(Long()) };
                    return (v, Tipo.Flotante);
                }
            case 0x6E:
                {
                    Byte();
                    int n = Byte();
                    object v = n switch { 0 => null, 4 => Int() / 10000m, _ => ((long)Int() << 32 | (uint)Int()) / 10000m };
                    return (v, new Tipo(Clase.Decimal, 0, 19, 4));
                }
            case 0x6A:
            case 0x6C:
                {
                    Byte();
                    byte precision = Byte(), escala = Byte();
                    int n = Byte();
                    if (n == 0) return (null, new Tipo(Clase.Decimal, 0, precision, escala));
                    bool positivo = Byte() == 1;
                    var m = new byte[16];
                    Array.Copy(Bytes(n - 1), m, n - 1);
                    var v = new decimal(BitConverter.ToInt32(m, 0), BitConverter.ToInt32(m, 4), BitConverter.ToInt32(m, 8), !positivo, escala);
                    return (v, new Tipo(Clase.Decimal, 0, precision, escala));
                }
            case 0x6F: { Byte(); int n = Byte(); return (n == 0 ? null : FechaHora(n), Tipo.FechaHora); }
            case 0x24: { Byte(); int n = Byte(); return (n == 0 ? null : new Guid(Bytes(16)), new Tipo(Clase.Guid)); }
            case 0x28: { int n = Byte(); return (n == 0 ? null : Fecha(), Tipo.FechaHora); }
            case 0x29: { byte escala = Byte(); int n = Byte(); return (n == 0 ? null : (object)Hora(n, escala).ToString(), Tipo.Texto); }
            case 0x2A:
                {
                    byte escala = Byte();
                    int n = Byte();
                    if (n == 0) return (null, Tipo.FechaHora);
                    var hora = Hora(n - 3, escala);
                    return (Fecha() + hora, Tipo.FechaHora);
                }
            case 0x2B:
                {
                    byte escala = Byte();
                    int n = Byte();
                    if (n == 0) return (null, Tipo.FechaHora);
                    var hora = Hora(n - 5, escala);
                    var utc = Fecha() + hora;
                    return (utc.AddMinutes((short)UShort()), Tipo.FechaHora);
                }
            case 0xE7:
            case 0xEF:
            case 0xA7:
            case 0xAF:
            case 0xA5:
            case 0xAD:
                {
                    int maximo = UShort();
                    bool unicode = codigo is 0xE7 or 0xEF;
                    bool binario = codigo is 0xA5 or 0xAD;
                    if (!binario) Bytes(5);
                    byte[] b = maximo == 0xFFFF ? Plp() : LargoCorto();
                    if (b == null) return (null, binario ? Tipo.Binario : Tipo.Texto);
                    if (binario) return (b, Tipo.Binario);
                    return (unicode ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b), Tipo.Texto);
                }
            default:
                throw new ErrorSql(8016, $"El sustituto de SQL Server no admite parámetros RPC de tipo TDS 0x{codigo:X2}.");
        }
    }

    byte[] LargoCorto()
    {
        int n = UShort();
        return n == 0xFFFF ? null : Bytes(n);
    }

    byte[] Plp()
    {
        long total = Long();
        if (total == -1) return null;
        var b = new MemoryStream();
        while (true)
        {
            int trozo = Int();
            if (trozo == 0) break;
            b.Write(Bytes(trozo));
        }
        return b.ToArray();
    }

    DateTime FechaHora(int n)
    {
        if (n == 4)
        {
            int dias = UShort(), minutos = UShort();
            return new DateTime(1900, 1, 1).AddDays(dias).AddMinutes(minutos);
        }
        int d = Int();
        uint tics = (uint)Int();
        return new DateTime(1900, 1, 1).AddDays(d).AddMilliseconds(Math.Round(tics / 0.3));
    }

    DateTime Fecha()
    {
        var b = Bytes(3);
        return new DateTime(1, 1, 1).AddDays(b[0] | b[1] << 8 | b[2] << 16);
    }

    TimeSpan Hora(int n, byte escala)
    {
        var b = Bytes(n);
        long unidades = 0;
        for (int i = n - 1; i >= 0; i--) unidades = unidades << 8 | b[i];
        for (int i = escala; i < 7; i++) unidades *= 10;
        return TimeSpan.FromTicks(unidades);
    }
}

/// <summary>
/// Escritor de los tokens de una respuesta (LOGINACK, ENVCHANGE, INFO/ERROR, COLMETADATA, ROW,
/// DONE*, RETURNSTATUS, RETURNVALUE) en un buffer que luego se envía como un mensaje tabular.
/// </summary>
sealed class Respuesta
{
    public const byte Done = 0xFD, DoneProc = 0xFE, DoneEnProc = 0xFF;
    public const ushort Mas = 0x01, ConError = 0x02, ConCuenta = 0x10, Atencion = 0x20;
    public const ushort CmdSelect = 0xC1, CmdInsert = 0xC3, CmdDelete = 0xC4, CmdUpdate = 0xC5;

    /// <summary>Intercalación SQL_Latin1_General_CP1_CI_AS, la que anuncia el servidor.</summary>
    static readonly byte[] Intercalacion = [0x09, 0x04, 0xD0, 0x00, 0x34];
    static readonly DateTime Base1900 = new(1900, 1, 1);

    readonly MemoryStream buffer = new();
    int posicionUltimoDone = -1;

    public bool HuboError { get; private set; }
    public byte[] ToArray() => buffer.ToArray();

    void B(byte v) => buffer.WriteByte(v);
    void U16(int v) { Span<byte> s = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(s, (ushort)v); buffer.Write(s); }
    void I32(int v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(s, v); buffer.Write(s); }
    void I64(long v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(s, v); buffer.Write(s); }
    void Unicode(string s) => buffer.Write(Encoding.Unicode.GetBytes(s));
    void BVarchar(string s) { B((byte)s.Length); Unicode(s); }
    void UsVarchar(string s) { U16(s.Length); Unicode(s); }

    public void CambioEntorno(byte tipo, string nuevo, string anterior)
    {
        B(0xE3);
        U16(3 + 2 * (nuevo.Length + anterior.Length));
        B(tipo);
        BVarchar(nuevo);
        BVarchar(anterior);
    }

    public void CambioEntornoBinario(byte tipo, byte[] nuevo, byte[] anterior)
    {
        B(0xE3);
        U16(3 + nuevo.Length + anterior.Length);
        B(tipo);
        B((byte)nuevo.Length);
        buffer.Write(nuevo);
        B((byte)anterior.Length);
        buffer.Write(anterior);
    }

    public void CambioIntercalacion() => CambioEntornoBinario(7, Intercalacion, []);

    /// <summary>Token INFO (clase menor a 11) o ERROR (clase 11 o mayor).</summary>
    public void Mensaje(int numero, byte clase, string texto, string procedimiento = "", int linea = 1, byte estado = 1)
    {
        if (texto.Length > 4000) texto = texto[..4000];
        bool error = clase > 10;
        if (error) HuboError = true;
        B(error ? (byte)0xAA : (byte)0xAB);
        string servidor = "SqlServerSustituto";
        U16(4 + 1 + 1 + 2 + 2 * texto.Length + 1 + 2 * servidor.Length + 1 + 2 * procedimiento.Length + 4);
        I32(numero);
        B(estado);
        B(clase);
        UsVarchar(texto);
        BVarchar(servidor);
        BVarchar(procedimiento);
        I32(linea);
    }

    public void LoginAck()
    {
        const string programa = "Microsoft SQL Server";
        B(0xAD);
        U16(1 + 4 + 1 + 2 * programa.Length + 4);
        B(1);
        buffer.Write([0x74, 0x00, 0x00, 0x04]);
        BVarchar(programa);
        buffer.Write([16, 0, 0x0F, 0xA3]);
    }

    public void Fin(byte token, ushort estado, ushort comando, long filas)
    {
        posicionUltimoDone = (int)buffer.Position;
        B(token);
        U16(estado);
        U16(comando);
        I64(filas);
    }

    /// <summary>Quita la marca DONE_MORE del último DONE escrito (el que cierra la respuesta).</summary>
    public bool CerrarUltimoDone()
    {
        if (posicionUltimoDone < 0 || posicionUltimoDone + 1 + 2 + 2 + 8 != buffer.Length) return false;
        var b = buffer.GetBuffer();
        b[posicionUltimoDone + 1] &= unchecked((byte)~Mas);
        return true;
    }

    public void EstadoRetorno(int valor) { B(0x79); I32(valor); }

    public void Metadatos(IReadOnlyList<(string nombre, Tipo tipo)> columnas)
    {
        B(0x81);
        U16(columnas.Count);
        foreach (var (nombre, tipo) in columnas)
        {
            I32(0);
            U16(0x0001 | 0x0008);
            InfoTipo(tipo);
            BVarchar(nombre.Length > 128 ? nombre[..128] : nombre);
        }
    }

    public void Fila(IReadOnlyList<Tipo> tipos, object[] valores)
    {
        B(0xD1);
        for (int i = 0; i < tipos.Count; i++) Valor(tipos[i], valores[i]);
    }

    public void ValorRetorno(int ordinal, string nombre, Tipo tipo, object valor)
    {
        B(0xAC);
        U16(ordinal);
        BVarchar(nombre);
        B(0x01);
        I32(0);
        U16(0x0001);
        InfoTipo(tipo);
        Valor(tipo, valor);
    }

    void InfoTipo(Tipo tipo)
    {
        switch (tipo.Clase)
        {
            case Clase.Entero: B(0x26); B((byte)tipo.Largo); break;
            case Clase.Bit: B(0x68); B(1); break;
            case Clase.Decimal: B(0x6A); B(17); B(tipo.Precision); B(tipo.Escala); break;
            case Clase.Flotante: B(0x6D); B(8); break;
            case Clase.FechaHora: B(0x6F); B(8); break;
            case Clase.Guid: B(0x24); B(16); break;
            case Clase.Texto: B(0xE7); U16(0xFFFF); buffer.Write(Intercalacion); break;
            case Clase.Binario: B(0xA5); U16(0xFFFF); break;
        }
    }

    /// <summary>Escribe un valor ya convertido al tipo .NET de su clase (long, bool, decimal,
    /// double, DateTime, Guid, string, byte[]) o null.</summary>
    void Valor(Tipo tipo, object valor)
    {
        if (valor == null)
        {
            if (tipo.Clase is Clase.Texto or Clase.Binario) I64(-1);
            else B(0);
            return;
        }
        switch (tipo.Clase)
        {
            case Clase.Entero:
                {
                    long v = (long)valor;
                    B((byte)tipo.Largo);
                    switch (tipo.Largo)
                    {
                        case 1: B((byte)v); break;
                        case 2: U16((int)v); break;
                        case 4: I32((int)v); break;
                        default: I64(v); break;
                    }
                    break;
                }
            case Clase.Bit: B(1); B((bool)valor ? (byte)1 : (byte)0); break;
            case Clase.Decimal:
                {
                    decimal v = Math.Round((decimal)valor, tipo.Escala, MidpointRounding.AwayFromZero);
                    decimal entero = decimal.Truncate(Math.Abs(v) * Potencia10(tipo.Escala));
                    int[] partes = decimal.GetBits(entero);
                    B(17);
                    B(v < 0 ? (byte)0 : (byte)1);
                    I32(partes[0]); I32(partes[1]); I32(partes[2]); I32(0);
                    break;
                }
            case Clase.Flotante: B(8); I64(BitConverter.DoubleToInt64Bits((double)valor)); break;
            case Clase.FechaHora:
                {
                    var f = (DateTime)valor;
                    int dias = (f.Date - Base1900).Days;
                    long tics = (long)Math.Round(f.TimeOfDay.Ticks / 10000m * 0.3m);
                    if (tics >= 25920000) { dias++; tics = 0; }
                    B(8); I32(dias); I32((int)tics);
                    break;
                }
            case Clase.Guid: B(16); buffer.Write(((Guid)valor).ToByteArray()); break;
            case Clase.Texto: Plp(Encoding.Unicode.GetBytes((string)valor)); break;
            case Clase.Binario: Plp((byte[])valor); break;
        }
    }

    void Plp(byte[] b)
    {
        I64(b.Length);
        if (b.Length > 0) { I32(b.Length); buffer.Write(b); }
        I32(0);
    }

    static decimal Potencia10(int n)
    {
        decimal r = 1;
        for (int i = 0; i < n; i++) r *= 10;
        return r;
    }
}

/// <summary>Error con número y mensaje al estilo de SQL Server, que el cliente recibe como SqlException.</summary>
sealed class ErrorSql(int numero, string mensaje, byte clase = 16) : Exception(mensaje)
{
    public int Numero { get; } = numero;
    public byte Clase { get; } = clase;
    /// <summary>True cuando el error termina solo la sentencia y el lote sigue (como en SQL Server
    /// con las violaciones de llave o de NOT NULL).</summary>
    public bool SoloSentencia { get; init; }
    public int Linea { get; init; } = 1;
}
