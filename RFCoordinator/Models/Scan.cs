/*
 * Shares one list of subscans through the static Subscans field, which starts empty.
 */
using System.Collections.Generic;

namespace RFCoordinator.Models
{
    public class Scan
    {
        public static List<Subscan> Subscans = new List<Subscan>();
    }
}
