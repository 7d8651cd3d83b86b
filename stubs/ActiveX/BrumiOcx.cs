// Stand-in for the Brumi caller-ID line ActiveX (BrumiOcxA): there is no device here; J3Main only declares a field of it (its event delegates are J3Main's own embedded types).
namespace BrumiOcxA
{
	public class BrumiOcxAA { }
}
