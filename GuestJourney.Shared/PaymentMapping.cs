/*
 * Holds a fixed catalogue of payment methods, each pairing a display label with the short
 * identifier string used for that method. The catalogue is a public static list created once when
 * the type is first used, so every reader shares the same instance and sees any later additions or
 * removals. The final entry, with the identifier "default", acts as the catch-all for methods that
 * are not listed individually.
 */
using System.Collections.Generic;

namespace GuestJourney.Shared
{
    public class PaymentMappings
    {
        /// <summary>
        /// Does nothing; the list is static and can be read without creating an instance.
        /// </summary>
        public PaymentMappings()
        {

        }

        /// <summary>
        /// Identifiers are not derived from labels: "Sofort" maps to "directEbanking" and
        /// "Mastercard" to "mc". Lookups must therefore go through this table rather than transform
        /// the display name.
        /// </summary>
        public static List<Zahlart> List_ZahlartenAdyen = new List<Zahlart>
        {
            new Zahlart {  Name= "Alipay", ShortName= "alipay" },
            new Zahlart {  Name= "Amazon Pay", ShortName= "amazonpay" },
            new Zahlart {  Name= "Amex", ShortName= "amex" },
            new Zahlart {  Name= "Apple Pay", ShortName= "applepay" },
            new Zahlart {  Name= "China Union Pay", ShortName= "cup" },
            new Zahlart {  Name= "Diners Club", ShortName= "diners" },
            new Zahlart {  Name= "Discover", ShortName= "discover" },
            new Zahlart {  Name= "EPS", ShortName= "eps" },
            new Zahlart {  Name= "Giropay", ShortName= "giropay" },
            new Zahlart {  Name= "Google Pay", ShortName= "googlepay" },
            new Zahlart {  Name= "iDEAL", ShortName= "ideal" },
            new Zahlart {  Name= "JCB", ShortName= "jcb" },
            new Zahlart {  Name= "Klarna Pay Later", ShortName= "klarna" },
            new Zahlart {  Name= "Klarna Pay Now", ShortName= "klarna_paynow" },
            new Zahlart {  Name= "klarna Pay Over Time", ShortName= "klarna_account" },
            new Zahlart {  Name= "Maestro", ShortName= "maestro" },
            new Zahlart {  Name= "Mastercard", ShortName= "mc" },
            new Zahlart {  Name= "MOLPoints", ShortName= "molpay_points" },
            new Zahlart {  Name= "PayPal", ShortName= "paypal" },
            new Zahlart {  Name= "PaySafeCard", ShortName= "paysafecard" },
            new Zahlart {  Name= "RatePay", ShortName= "ratepay" },
            new Zahlart {  Name= "Samsung Pay", ShortName= "samsungpay" },
            new Zahlart {  Name= "SEPA Direct Debit", ShortName= "sepadirectdebit" },
            new Zahlart {  Name= "Sofort", ShortName= "directEbanking" },
            new Zahlart {  Name= "TWINT", ShortName= "twint" },
            new Zahlart {  Name= "VISA", ShortName= "visa" },
            new Zahlart {  Name= "WeChat Pay", ShortName= "wechatpayWeb" },
            new Zahlart {  Name= "Alle weiteren Zahlarten", ShortName= "default" }
        };

    }

    /// <summary>
    /// A plain label and identifier pair; both properties are settable strings with no validation.
    /// </summary>
    public class Zahlart
    {
        public string Name { get; set; }
        public string ShortName { get; set; }
    }
}
