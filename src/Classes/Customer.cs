/*
 * Plain data holder that Order and OrderDetails fill by deserializing stored customer JSON. The
 * Deliver-prefixed properties repeat the billing fields for a separate delivery address. JSON keys
 * map onto these property names as spelled, so renaming a property stops that key from being read.
 */
namespace BelteLor.Classes;

internal class Customer
{
    public string Language { get; set; }

    public string Salution { get; set; }

    public string Surname { get; set; }

    public string Forename { get; set; }

    public string Company { get; set; }

    public string Ustid { get; set; }

    public string Street { get; set; }

    public string Postal { get; set; }

    public string City { get; set; }

    public string Country { get; set; }

    public string Telephone { get; set; }

    public string Mail { get; set; }

    public string DeliverSalution { get; set; }

    public string DeliverSurname { get; set; }

    public string DeliverForename { get; set; }

    public string DeliverCompany { get; set; }

    public string DeliverUstid { get; set; }

    public string DeliverStreet { get; set; }

    public string DeliverPostal { get; set; }

    public string DeliverCity { get; set; }

    public string DeliverCountry { get; set; }

    public string DeliverTelephone { get; set; }

    public string DeliverMail { get; set; }
}
