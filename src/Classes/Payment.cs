/*
 * Holds the payment method read from an order's payment JSON.
 */
namespace BelteLor.Classes;

internal class Payment
{
    public string Method { get; set; }
}
