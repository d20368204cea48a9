// Stand-in for UnityEngine.Purchasing (Unity IAP): only imported by src, so one type makes the namespace exist
namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
}
