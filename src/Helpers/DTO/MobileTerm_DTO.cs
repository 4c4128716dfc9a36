/*
 * A terms text from the API together with its date.
 */
using System;

namespace TelbeLor.Helpers.DTO
{
    public class MobileTerm_DTO
    {
        public string Term { get; set; }

        public DateTime Date { get; set; }
    }
}
