/*
 * Keeps a tax type and a rate in its own fields, with no SAT object behind them. It saves, deletes
 * and looks up records through the ImpuestoTasa data access. The two description properties turn
 * enum values into display text through UtileriasCore.DescripcionEnum.
 */
namespace RalnoNex.Clases
{
    using RalnoNex.Clases.Sistema;
    using RalnoNex.DAO;
    using RalnoNex.Enums;

    public class ImpuestoTasa : ObjetoBase<ImpuestoTasa>
    {
        private TipoImpuesto tipoImpuesto;
        private decimal tasa;

        public TipoImpuesto TipoImpuesto
        {
            get { return tipoImpuesto; }
            set { tipoImpuesto = value; }
        }
        
        public decimal Tasa
        {
            get { return tasa; }
            set { tasa = value; }
        }
        
        public string TipoImpuestoDescripcion
        {
            get
            {
                return UtileriasCore.DescripcionEnum(tipoImpuesto);
            }
        }

        public string EstatusDescripcion
        {
            get
            {
                return UtileriasCore.DescripcionEnum(Estatus);
            }
        }

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new System.NotImplementedException();
        }

        public ImpuestoTasa(TipoImpuesto tipoImpuesto, decimal tasa)
        {
            this.tipoImpuesto = tipoImpuesto;
            this.tasa = tasa;
        }

        /// <summary>
        /// Defaults to TipoImpuesto.Ninguno with a zero rate, so an unset instance never carries a
        /// real tax type.
        /// </summary>
        public ImpuestoTasa():this(TipoImpuesto.Ninguno, 0)
        {
        }

        public override void Cargar(int idObjeto)
        {
            throw new System.NotImplementedException();
        }

        public override int Guardar(bool esSincronizacion = false)
        {
            // The base save always gets false; esSincronizacion only reaches the data access call.
            // Id is then replaced by whatever that call returns.
            base.Guardar(false);
            Id = BDManager.SEFEL.ImpuestoTasa.Guardar(this, esSincronizacion);
            return Id;
        }

        public override bool Eliminar()
        {
            return BDManager.SEFEL.ImpuestoTasa.Eliminar(Id);
        }

        /// <summary>
        /// Passes both arguments straight to the data access. What comes back, including when
        /// nothing matches, is decided there.
        /// </summary>
        public static ImpuestoTasa BuscarPorTipoImpuesto(TipoImpuesto tipoImpuesto, int idUsuarioServidor )
        {
            return BDManager.SEFEL.ImpuestoTasa.BuscarPorTipoImpuesto(tipoImpuesto,idUsuarioServidor);
        }
    }
}
