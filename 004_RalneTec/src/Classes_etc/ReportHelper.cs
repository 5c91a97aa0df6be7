/*
 * Swaps one attribute on every XML node for numbered placeholders, keeping the old values in a
 * shared static map, and later writes them back as FlowDocument table cell names; the renaming
 * must run first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using System.Xml;

namespace RalneTec.Classes_etc
{
    class ReportHelper
    {
        static Dictionary<string, string> nameMapping = new Dictionary<string, string>();
        internal static int counter = 1;

        internal static void RemoveAttributeFromAllNodes(XmlNode node, string attributeName)
        {
            if (node.Attributes != null && node.Attributes[attributeName] != null)
            {
                // With counter at 1, the old value is stored under TempName_1, the attribute
                // becomes TempName_1 and counter moves to 2; nothing here resets it.
                nameMapping[string.Format("TempName_{0}", counter)] = node.Attributes[attributeName].Value;
                node.Attributes[attributeName].Value = string.Format("TempName_{0}", counter++);
            }
            foreach (XmlNode node2 in node.ChildNodes)
            {
                RemoveAttributeFromAllNodes(node2, attributeName);
            }
        }

        internal static void ReassignAttributeFromAllNodes(FlowDocument document)
        {
            var cells = document.Blocks.OfType<Table>().SelectMany(x => x.RowGroups).SelectMany(x => x.Rows).SelectMany(x => x.Cells).Where(x => x.Name != string.Empty).ToArray();
            for (int i = 0; i < cells.Length; i++)
            {
                string assignedBackName;
                // A name missing from the map leaves assignedBackName null, so that cell's Name
                // becomes null.
                nameMapping.TryGetValue(cells[i].Name, out assignedBackName);
                cells[i].Name = assignedBackName;
            }
        }
    }
}
