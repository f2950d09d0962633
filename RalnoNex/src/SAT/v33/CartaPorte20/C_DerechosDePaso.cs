/*
 * Lists 119 codes, CDP001 through CDP119, with no Description or XmlEnum attributes, so XML
 * serialization writes each member name as its text and reads back only an exact name. Underlying
 * values are implicit and numbered from zero in declaration order.
 */
using System;


namespace RalnoNex.SAT.v33.CartaPorte20
{
    [SerializableAttribute()]
    public enum c_DerechosDePaso
    {

        /// <summary>
        /// CDP001 has underlying value 0, so it is also default(c_DerechosDePaso) and what an unset
        /// field of this type holds.
        /// </summary>
        CDP001,

        CDP002,

        CDP003,

        CDP004,

        CDP005,

        CDP006,

        CDP007,

        CDP008,

        CDP009,

        CDP010,

        CDP011,

        CDP012,

        CDP013,

        CDP014,

        CDP015,

        CDP016,

        CDP017,

        CDP018,

        CDP019,

        CDP020,

        CDP021,

        CDP022,

        CDP023,

        CDP024,

        CDP025,

        CDP026,

        CDP027,

        CDP028,

        CDP029,

        CDP030,

        CDP031,

        CDP032,

        CDP033,

        CDP034,

        CDP035,

        CDP036,

        CDP037,

        CDP038,

        CDP039,

        CDP040,

        CDP041,

        CDP042,

        CDP043,

        CDP044,

        CDP045,

        CDP046,

        CDP047,

        CDP048,

        CDP049,

        /// <summary>
        /// Each underlying value is the code's number minus one, so CDP050 is 49.
        /// </summary>
        CDP050,

        CDP051,

        CDP052,

        CDP053,

        CDP054,

        CDP055,

        CDP056,

        CDP057,

        CDP058,

        CDP059,

        CDP060,

        CDP061,

        CDP062,

        CDP063,

        CDP064,

        CDP065,

        CDP066,

        CDP067,

        CDP068,

        CDP069,

        CDP070,

        CDP071,

        CDP072,

        CDP073,

        CDP074,

        CDP075,

        CDP076,

        CDP077,

        CDP078,

        CDP079,

        CDP080,

        CDP081,

        CDP082,

        CDP083,

        CDP084,

        CDP085,

        CDP086,

        CDP087,

        CDP088,

        CDP089,

        CDP090,

        CDP091,

        CDP092,

        CDP093,

        CDP094,

        CDP095,

        CDP096,

        CDP097,

        CDP098,

        CDP099,

        CDP100,

        CDP101,

        CDP102,

        CDP103,

        CDP104,

        CDP105,

        CDP106,

        CDP107,

        CDP108,

        CDP109,

        CDP110,

        CDP111,

        CDP112,

        CDP113,

        CDP114,

        CDP115,

        CDP116,

        CDP117,

        CDP118,

        /// <summary>
        /// CDP119 is value 118, and casting a larger integer gives a value with no name, which
        /// Enum.IsDefined reports as false. Inserting or reordering members shifts every later
        /// value and breaks any integers already stored.
        /// </summary>
        CDP119,
    }
}
