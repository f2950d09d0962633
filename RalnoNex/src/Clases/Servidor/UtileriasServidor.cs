/*
 * Builds the list of orderable products from articles in the SEFELPOS company database named by
 * the timbre registration settings. ObtenerListaUsuarioServidorOrdenItem runs one fixed query
 * through ScriptServidorManager and maps each row to a UsuarioServidorOrdenItem with quantity 1 in
 * MXN. It attaches one IVA rate from the same settings when the row's AplicaIva flag is 1. The
 * settings come from the caller or are loaded with ConfiguracionRegistroTimbres.BuscarUnico.
 */
using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace RalnoNex.Clases.Servidor
{
    public static class UtileriasServidor
    {
        public static List<UsuarioServidorOrdenItem> ObtenerListaUsuarioServidorOrdenItem(ConfiguracionRegistroTimbres config = null)
        {
            // Without an argument, the single stored configuration is loaded, so both the
            // connection string and the IVA percentage come from it.
            if (config == null)
            {
                config = ConfiguracionRegistroTimbres.BuscarUnico();
            }

            
            // AplicaIva is 1 when at least one of the article's tax rates has idtipoimpuesto 0,
            // and 0 otherwise. Only articles with a price row, an output presentation and one of
            // the five listed ClaveProdServ codes are returned; an article with two articuloprecio
            // rows appears twice.
            string query = @"
                       select 
                        art.ClvArt,
                        art.Descr,
                        art.DescrCorta,
                        prec.precio1,
                        (select case (select count(ait.id) from articuloimpuestotasa ait 
                         inner join impuestotasa imp on ait.idimpuestotasa = imp.id
                         where ait.idarticulo = art.id
                         and imp.idtipoimpuesto =0 
                        ) when 0 then 0 else 1 end) as AplicaIva,
                        art.ClaveProdServ,
                        pres.ClaveUnidadSAT
                        from articulo art
                        --inner join categoria cat on art.idcategoria = cat.id
                        inner join articuloprecio prec on art.id = prec.idarticulo 
                        inner join presentacion pres on art.idpresentacionsalida = pres.id
                        --where cat.[guid] ='988c4010-1cd3-4362-8238-b9661aeea7a0'
                        where ClaveProdServ in (
						                        '81141902',
						                        '81111811',
                                                '81112100',
                                                '43232704',
                                                '83121703'
						                        )
                ";


            // A new SqlConnection is built from CadenaConexionEmpresaSEFELPOS for this call; the
            // query's column names must match the keys read below.
            DataTable dt = ScriptServidorManager.Consultar(query, new SqlConnection(config.CadenaConexionEmpresaSEFELPOS), 30);

            List<UsuarioServidorOrdenItem> listaProductos = new List<UsuarioServidorOrdenItem>();

            // When the query returns no rows, the method returns an empty list.
            if (dt.Rows.Count > 0)
            {                
                foreach (DataRow dr in dt.Rows)
                {
                    // Descr fills both the description and the title, and ClvArt becomes the item
                    // id; a NULL precio1 would make Convert.ToDecimal throw.
                    UsuarioServidorOrdenItem usuarioServidorOrdenItem = new UsuarioServidorOrdenItem
                    {
                        MPDescription = dr["Descr"].ToString(),
                        MPTitle = dr["Descr"].ToString(),
                        MPCurrencyId = "MXN",
                        MPId = dr["ClvArt"].ToString(),
                        MPQuantity = 1,
                        PrecioUnitario = Convert.ToDecimal(dr["precio1"]),
                        ClaveProdServ = dr["ClaveProdServ"].ToString(),
                        ClaveUnidadSAT = dr["ClaveUnidadSAT"].ToString(),                       
                    };

                    // Unflagged items get no tax list assigned here; flagged items get exactly one
                    // IVA entry at config.PorcientoIva.
                    if (Convert.ToInt32(dr["AplicaIva"]) == 1)
                    {
                        usuarioServidorOrdenItem.ImpuestoTasas = new List<UsuarioServidorOrdenItemTasaImpuesto>();
                        usuarioServidorOrdenItem.ImpuestoTasas.Add(
                            new UsuarioServidorOrdenItemTasaImpuesto 
                            { 
                                Tasa= config.PorcientoIva,
                                TipoImpuesto = TipoImpuesto.IVA                                
                            }
                        );
                    }

                    listaProductos.Add(usuarioServidorOrdenItem);
                }
            }

            return listaProductos;
        }
    }
}
