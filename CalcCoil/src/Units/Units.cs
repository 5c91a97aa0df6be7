/*
 * Declares unit choices for temperature, pressure, humidity ratio, relative humidity and enthalpy;
 * these enums carry no conversion factors themselves.
 */
namespace Units
{
    public enum TemperatureDimensions { C, K, F, R, Rø, N, De, Ré, GM }

    public enum PressureDimensions { Pa, kPa, Mpa, bar, mbar, at, atm, torr, ktorr, mmH2O, cmH2O, inH2O, ftH2O, mmHg, cmHg, inHg, ftHg, psf, psi, ksi }

    public enum HumidityRatioDimensions { gkg, kgkg, grainslb, lblb }

    public enum RelativeHumidityDimensions { proc, ratio }

    public enum EnthalpyDimensions { kJkg, Jkg, btulb, calgm }
}
