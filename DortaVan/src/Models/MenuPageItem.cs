/*
 * One menu entry, with any enum value as its id and a title.
 */
using System;

namespace DortaVan.Models
{
    public class MenuPageItem
    {
        public Enum Id { get; set; }
        public string Title { get; set; }
    }
}
