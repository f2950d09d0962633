/*
 * Declares codes TT01 to TT04 as plain members, implicitly numbered 0 to 3.
 */
namespace RalnoNex.SAT.v33.CartaPorte20 {
    using System;


    [Serializable]
    public enum c_TipoDeTrafico {
        TT01,

        TT02,

        TT03,

        TT04,
    }
}
