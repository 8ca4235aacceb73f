// Stand-in for the Unity IAP billing service (UnityEngine.Purchasing): nothing is ever paid here.
namespace UnityEngine.Purchasing
{
	public class Product
	{
	}
}
