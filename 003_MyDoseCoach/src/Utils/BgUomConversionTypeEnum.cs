/*
 * Direction of blood-glucose unit conversion between mg/dL and mmol/L, or none.
 */
using MyDoseCoach.Models;
using Newtonsoft.Json;

namespace MyDoseCoach.Utils
{
    public enum BgUomConversionTypeEnum
    {
        FROMMGTOMMOL,
        FROMMMOLTOMG,
        NONE
    }
}
