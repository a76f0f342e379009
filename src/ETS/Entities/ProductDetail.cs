/*
 * Turns pipe-delimited detail strings into name/value pairs and returns a fixed selection of them
 * in a fixed order.
 */
using weldavik.ets.bridge.net;
using System;
using System.Collections.Generic;

namespace ETS.Entities
{
    public class ProductDetail
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public static List<ProductDetail> CreateListFromArray(string[] details)
        {
            Dictionary<string, ProductDetail> detailsDictionary = new Dictionary<string, ProductDetail>();

            foreach (String detail in details)
            {
                if (detail != null)
                {
                    // Each string is key|name or key|name|value. Value is set only when there are
                    // exactly three fields, and a string without a pipe makes parts[1] throw.
                    string[] parts = detail.Split('|');
                    var productDetail = new ProductDetail { Name = parts[1] };
                    if (parts.Length == 3)
                    {
                        productDetail.Value = parts[2];
                    }

                    // A later string with the same key replaces the earlier one.
                    detailsDictionary[parts[0]] = productDetail;
                }
            }

            // Twelve keys are picked in this order, not numeric order. Each must be present, or
            // the dictionary indexer throws KeyNotFoundException, and all other keys are dropped.
            List<ProductDetail> list = new List<ProductDetail>()
            {
                detailsDictionary["1"],
                detailsDictionary["2"],
                detailsDictionary["3"],
                detailsDictionary["10"],
                detailsDictionary["14"],
                detailsDictionary["15"],
                detailsDictionary["16"],
                detailsDictionary["21"],
                detailsDictionary["26"],
                detailsDictionary["27"],
                detailsDictionary["28"],
                detailsDictionary["12"]
            };

            return list;
        }
    }
}
