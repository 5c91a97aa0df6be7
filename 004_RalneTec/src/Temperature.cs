/*
 * Converts a value between units of one physical quantity in two steps: into a base unit for that
 * quantity, then from the base unit into the target unit. UnitConverterParentClass stores the
 * source unit, target unit and value from its constructor, and convert chains the two abstract
 * steps. Each subclass implements both steps as a switch over its own Units enum. The identity
 * cases show the bases: kelvin for temperature, pascal for pressure, kg per kg for humidity ratio,
 * a plain fraction for relative humidity and kJ per kg for enthalpy.
 */
using Elysium;
using System.Windows;
using System.Windows.Controls;
using Elysium.Controls;
using System.Security.Policy;

namespace RalneTec
{
    /// <summary>
    /// Each instance is bound to one value and one pair of units, because the three fields are
    /// readonly and set only in the constructor; to convert something else, build a new instance.
    /// </summary>
    abstract class UnitConverterParentClass
    {
        /// <summary>
        /// Held as object so one base class can serve every quantity; each subclass casts them back
        /// to its own enum.
        /// </summary>
        private readonly object FromUnit;
        private readonly object ToUnit;
        private readonly double FromValue;

        /// <summary>
        /// Must return fromValue, given in fromUnit, expressed in the quantity's base unit; convert
        /// feeds the result straight into fromBaseUnit.
        /// </summary>
        public abstract double toBaseUnit(object fromUnit, double fromValue);
        public abstract double fromBaseUnit(object toUnit, double fromValue);
        public UnitConverterParentClass(object fu, object tu, double fv)
        {
            this.FromUnit = fu;
            this.ToUnit = tu;
            this.FromValue = fv;
        }
        /// <summary>
        /// Runs both steps in order. With TempConversion from C to F and value 100, toBaseUnit
        /// gives 373.15 and fromBaseUnit gives 373.15 × 9 / 5 − 459.67 = 212.
        /// </summary>
        public double convert()
        {
            return fromBaseUnit(this.ToUnit, toBaseUnit(this.FromUnit, this.FromValue));
        }



    }
    // Klasė temperatūrų konvertavimui
    class TempConversion : UnitConverterParentClass
    {
        /// <summary>
        /// Separate from the base class's private fields of the same name; each call sets one of
        /// them to the unit it was passed, and only that call reads it.
        /// </summary>
        private Units.TemperatureDimensions FromUnit;
        private Units.TemperatureDimensions ToUnit;

        /// <summary>
        /// The typed parameters restrict callers to temperature units; the base stores them as
        /// object.
        /// </summary>
        public TempConversion(Units.TemperatureDimensions fu, Units.TemperatureDimensions tu, double fv)
            : base(fu, tu, fv)
        {

        }
        /// <summary>
        /// Every scale is brought to kelvin. For F the 459.67 offset first moves the value onto an
        /// absolute scale, then 5 / 9 changes the degree size: 32 F gives 491.67 × 5 / 9 = 273.15.
        /// </summary>
        public override double toBaseUnit(object fromUnit, double fromValue)
        {
            this.FromUnit = (Units.TemperatureDimensions)fromUnit;
            switch (FromUnit)
            {
                case Units.TemperatureDimensions.C:
                    return fromValue + 273.15;
                case Units.TemperatureDimensions.K:
                    return fromValue;
                case Units.TemperatureDimensions.F:
                    return (fromValue + 459.67) * 5.0 / 9.0;
                case Units.TemperatureDimensions.R:
                    return fromValue * 5.0 / 9.0;
                case Units.TemperatureDimensions.Rø:
                    return (fromValue - 7.5) * 40.0 / 21.0 + 273.15;
                case Units.TemperatureDimensions.N:
                    return fromValue * 100.0 / 33.0 + 273.15;
                // De runs the other way, with larger numbers colder: 0 De is 373.15 K and 150 De
                // is 373.15 − 100 = 273.15 K.
                case Units.TemperatureDimensions.De:
                    return 373.15 - fromValue * 2.0 / 3.0;
                case Units.TemperatureDimensions.Ré:
                    return fromValue * 5.0 / 4.0 + 273.15;
                case Units.TemperatureDimensions.GM:
                    return (fromValue * 125.0 / 9.0) + 394.261;
                // An unlisted unit yields 0.0, which fromBaseUnit then treats as 0 K; to C that
                // comes out as −273.15.
                default:
                    return 0.0;
            }
        }
        /// <summary>
        /// Inverts each toBaseUnit case, so a round trip through one unit returns the input up to
        /// rounding. For example 273.15 K to Rø is 0 × 21 / 40 + 7.5 = 7.5, and 7.5 Rø back is 0 ×
        /// 40 / 21 + 273.15.
        /// </summary>
        public override double fromBaseUnit(object toUnit, double fromValue)
        {
            this.ToUnit = (Units.TemperatureDimensions)toUnit;
            switch (ToUnit)
            {
                case Units.TemperatureDimensions.C:
                    return fromValue - 273.15;
                case Units.TemperatureDimensions.K:
                    return fromValue;
                case Units.TemperatureDimensions.F:
                    return fromValue * 9.0 / 5.0 - 459.67;
                case Units.TemperatureDimensions.R:
                    return fromValue * 9.0 / 5.0;
                case Units.TemperatureDimensions.Rø:
                    return (fromValue - 273.15) * 21.0 / 40.0 + 7.5;
                case Units.TemperatureDimensions.N:
                    return (fromValue - 273.15) * 33.0 / 100.0;
                case Units.TemperatureDimensions.De:
                    return (373.15 - fromValue) * 3.0 / 2.0;
                case Units.TemperatureDimensions.Ré:
                    return (fromValue - 273.15) * 4.0 / 5.0;
                // Undoes the GM offset and factor from toBaseUnit; any change to one of the two
                // constants must be made in both switches.
                case Units.TemperatureDimensions.GM:
                    return (fromValue - 394.261) * 9.0 / 125.0;
                default:
                    return 0.0;
            }
        }


    }

    /// <summary>
    /// klase pressoure konverteriui
    /// </summary>
    class PressureConversion : UnitConverterParentClass
    {
        private Units.PressureDimensions FromUnit;
        private Units.PressureDimensions ToUnit;

        public PressureConversion(Units.PressureDimensions fu, Units.PressureDimensions tu, double fv)
            : base(fu, tu, fv)
        {

        }
        /// <summary>
        /// Each case multiplies by the number of pascals in one unit, so 2 bar gives 200000 Pa.
        /// </summary>
        public override double toBaseUnit(object fromUnit, double fromValue)
        {
            this.FromUnit = (Units.PressureDimensions)fromUnit;
            switch (FromUnit)
            {
                case Units.PressureDimensions.Pa:
                    return fromValue;
                case Units.PressureDimensions.kPa:
                    return 1000 * fromValue;
                case Units.PressureDimensions.Mpa:
                    return 1000000 * fromValue;
                case Units.PressureDimensions.bar:
                    return 100000 * fromValue;
                case Units.PressureDimensions.mbar:
                    return 100 * fromValue;
                case Units.PressureDimensions.at:
                    return 98066.5 * fromValue;
                case Units.PressureDimensions.atm:
                    return 101325 * fromValue;
                // torr and mmHg use the same factor here, so converting between them leaves the
                // value unchanged.
                case Units.PressureDimensions.torr:
                    return 133.3224 * fromValue;
                case Units.PressureDimensions.ktorr:
                    return 133322.4 * fromValue;
                case Units.PressureDimensions.mmH2O:
                    return 9.80665 * fromValue;
                case Units.PressureDimensions.cmH2O:
                    return 98.0665 * fromValue;
                case Units.PressureDimensions.inH2O:
                    return 249.0889 * fromValue;
                case Units.PressureDimensions.ftH2O:
                    return 2989.067 * fromValue;
                case Units.PressureDimensions.mmHg:
                    return 133.3224 * fromValue;
                case Units.PressureDimensions.cmHg:
                    return 1333.224 * fromValue;
                case Units.PressureDimensions.inHg:
                    return 3386.389 * fromValue;
                case Units.PressureDimensions.ftHg:
                    return 40636.66 * fromValue;
                case Units.PressureDimensions.psf:
                    return 47.88026 * fromValue;
                case Units.PressureDimensions.psi:
                    return 6894.757 * fromValue;
                case Units.PressureDimensions.ksi:
                    return 6894757 * fromValue;
                default:
                    return 0.0;
            }
        }
        /// <summary>
        /// Divides by the same factor that toBaseUnit multiplies by, so the two switches must keep
        /// matching constants. Example: 2 bar, via 200000 Pa, to psi is 200000 / 6894.757, about
        /// 29.01.
        /// </summary>
        public override double fromBaseUnit(object toUnit, double fromValue)
        {
            this.ToUnit = (Units.PressureDimensions)toUnit;
            switch (ToUnit)
            {
                case Units.PressureDimensions.Pa:
                    return fromValue;
                case Units.PressureDimensions.kPa:
                    return fromValue / 1000;
                case Units.PressureDimensions.Mpa:
                    return fromValue / 1000000;
                case Units.PressureDimensions.bar:
                    return fromValue / 100000;
                case Units.PressureDimensions.mbar:
                    return fromValue / 100;
                case Units.PressureDimensions.at:
                    return fromValue / 98066.5;
                case Units.PressureDimensions.atm:
                    return fromValue / 101325;
                case Units.PressureDimensions.torr:
                    return fromValue / 133.3224;
                case Units.PressureDimensions.ktorr:
                    return fromValue / 133322.4;
                case Units.PressureDimensions.mmH2O:
                    return fromValue / 9.80665;
                case Units.PressureDimensions.cmH2O:
                    return fromValue / 98.0665;
                case Units.PressureDimensions.inH2O:
                    return fromValue / 249.0889;
                case Units.PressureDimensions.ftH2O:
                    return fromValue / 2989.067;
                case Units.PressureDimensions.mmHg:
                    return fromValue / 133.3224;
                case Units.PressureDimensions.cmHg:
                    return fromValue / 1333.224;
                case Units.PressureDimensions.inHg:
                    return fromValue / 3386.389;
                case Units.PressureDimensions.ftHg:
                    return fromValue / 40636.66;
                case Units.PressureDimensions.psf:
                    return fromValue / 47.88026;
                case Units.PressureDimensions.psi:
                    return fromValue / 6894.757;
                case Units.PressureDimensions.ksi:
                    return fromValue / 6894757;
                default:
                    return 0.0;
            }
        }
    }

    //klase humidity Ratio konverteriu
    class HumRatioConversion : UnitConverterParentClass
    {
        private Units.HumidityRatioDimensions FromUnit;
        private Units.HumidityRatioDimensions ToUnit;

        public HumRatioConversion(Units.HumidityRatioDimensions fu, Units.HumidityRatioDimensions tu, double fv)
            : base(fu, tu, fv)
        {

        }
        /// <summary>
        /// gkg scales grams to kilograms, so 5 gkg gives 0.005. grainslb turns grains into
        /// kilograms with 0.00006479891 and pounds into kilograms with 0.45359237, so 7000 grainslb
        /// gives 1 kg/kg. lblb is a mass ratio like kgkg and passes through unchanged.
        /// </summary>
        public override double toBaseUnit(object fromUnit, double fromValue)
        {
            this.FromUnit = (Units.HumidityRatioDimensions)fromUnit;
            switch (FromUnit)
            {
                case Units.HumidityRatioDimensions.gkg:
                    return fromValue * 0.001;
                case Units.HumidityRatioDimensions.kgkg:
                    return fromValue;
                case Units.HumidityRatioDimensions.grainslb:
                    return (fromValue * 0.00006479891) / (0.45359237);
                case Units.HumidityRatioDimensions.lblb:
                    return fromValue;
                default:
                    return 0.0;
            }
        }
        /// <summary>
        /// Reverses the grams and grains factors: 0.005 kg/kg becomes 5 gkg, and 1 kg/kg becomes
        /// 7000 grainslb.
        /// </summary>
        public override double fromBaseUnit(object toUnit, double fromValue)
        {
            this.ToUnit = (Units.HumidityRatioDimensions)toUnit;
            switch (ToUnit)
            {
                case Units.HumidityRatioDimensions.gkg:
                    return fromValue * 1000;
                case Units.HumidityRatioDimensions.kgkg:
                    return fromValue;
                case Units.HumidityRatioDimensions.grainslb:
                    return fromValue * (0.45359237) / (0.00006479891);
                case Units.HumidityRatioDimensions.lblb:
                    return fromValue;
                default:
                    return 0.0;
            }
        }
    }

    //klase RHtype konverteriu
    class RelHumConversion : UnitConverterParentClass
    {
        private Units.RelativeHumidityDimensions FromUnit;
        private Units.RelativeHumidityDimensions ToUnit;

        public RelHumConversion(Units.RelativeHumidityDimensions fu, Units.RelativeHumidityDimensions tu, double fv)
            : base(fu, tu, fv)
        {

        }
        /// <summary>
        /// proc is read as a percentage, so 55 becomes 0.55; ratio is already a fraction and passes
        /// through.
        /// </summary>
        public override double toBaseUnit(object fromUnit, double fromValue)
        {
            this.FromUnit = (Units.RelativeHumidityDimensions)fromUnit;
            switch (FromUnit)
            {
                case Units.RelativeHumidityDimensions.proc:
                    return fromValue * 0.01;
                case Units.RelativeHumidityDimensions.ratio:
                    return fromValue;
                default:
                    return 0.0;
            }
        }
        /// <summary>
        /// Back from a fraction, 0.55 to proc is 55. No range is enforced, so values above 100
        /// percent or below zero pass through unchanged.
        /// </summary>
        public override double fromBaseUnit(object toUnit, double fromValue)
        {
            this.ToUnit = (Units.RelativeHumidityDimensions)toUnit;
            switch (ToUnit)
            {
                case Units.RelativeHumidityDimensions.proc:
                    return fromValue * 100;
                case Units.RelativeHumidityDimensions.ratio:
                    return fromValue;
                default:
                    return 0.0;
            }
        }
    }
    /// <summary>
    /// Converts specific enthalpy, with kJkg as the base unit.
    /// </summary>
    class EnthalpyConversion : UnitConverterParentClass
    {
        private Units.EnthalpyDimensions FromUnit;
        private Units.EnthalpyDimensions ToUnit;

        public EnthalpyConversion(Units.EnthalpyDimensions fu, Units.EnthalpyDimensions tu, double fv)
            : base(fu, tu, fv)
        {

        }

        /// <summary>
        /// Jkg divides by 1000, btulb uses 2.326 kJ/kg per Btu/lb, and calgm uses 4.1868 kJ/kg per
        /// cal/g. Example: 10 btulb gives 23.26 kJ/kg.
        /// </summary>
        public override double toBaseUnit(object fromUnit, double fromValue)
        {
            this.FromUnit = (Units.EnthalpyDimensions)fromUnit;
            switch (FromUnit)
            {
                case Units.EnthalpyDimensions.kJkg:
                    return fromValue;
                case Units.EnthalpyDimensions.Jkg:
                    return fromValue * 0.001;
                case Units.EnthalpyDimensions.btulb:
                    return fromValue * 2.326;
                case Units.EnthalpyDimensions.calgm:
                    return fromValue * 4.1868;
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// Inverts those factors, so 23.26 kJ/kg to Jkg is 23260 and to btulb is 10.
        /// </summary>
        public override double fromBaseUnit(object toUnit, double fromValue)
        {
            this.ToUnit = (Units.EnthalpyDimensions)toUnit;
            switch (ToUnit)
            {
                case Units.EnthalpyDimensions.kJkg:
                    return fromValue;
                case Units.EnthalpyDimensions.Jkg:
                    return fromValue * 1000;
                case Units.EnthalpyDimensions.btulb:
                    return fromValue / 2.326;
                case Units.EnthalpyDimensions.calgm:
                    return fromValue / 4.1868;
                default:
                    return 0.0;
            }
        }
    }
}
