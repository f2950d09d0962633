/*
 * Declares codes TC01 to TC11 as bare members with implicit values 0 to 10 and no display text.
 */
namespace RalnoNex.SAT.v33.CartaPorte20 {
    using System;


    [Serializable]
    public enum c_TipoCarro {
        TC01,

        TC02,

        TC03,

        TC04,

        TC05,

        TC06,

        TC07,

        TC08,

        TC09,

        TC10,

        TC11,
    }
}
