// Stand-in for the app store's billing, which this machine lacks; no store is reached. It answers
// unpaid, so every purchase fails, unless a test's own call has set it to pay.
using System;

namespace AppStore
{
    public static class Billing
    {
        /// <summary>Only a test sets this; it is off again when the engine's app ends.</summary>
        public static bool Pays { get; internal set; }

        /// <summary>Answers with the product's id when paid, or else with the failure.</summary>
        public static void Purchase(string productId, Action<string> completed, Action failed)
        {
            Console.WriteLine("[store] purchase of {0}", productId);
            if (Pays)
            {
                completed(productId);
            }
            else
            {
                failed();
            }
        }
    }
}
