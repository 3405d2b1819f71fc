// Stand-in for the NinjaTrader 8 platform, which can't run here. On the platform the add-ons'
// compiled folder declares these namespaces, which GarriRa.cs imports; compiled with src/.
namespace NinjaTrader.NinjaScript.AddOns { }
namespace NinjaTrader.NinjaScript.Indicators { }
