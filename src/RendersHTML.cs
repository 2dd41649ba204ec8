/*
 * Builds HTML fragments for display through IRendersHTML: a region's workforce and development
 * levels, and a military unit count. DomInfo reads its wrapped region on every access, so the text
 * shows the region's values at that moment. For both structs the detailed view returns the same
 * text as the short view.
 */
using UnityEngine;

public struct DomInfo : IRendersHTML {
    private InternalRegion m_Region;

    public DomInfo(InternalRegion ir) {
        m_Region = ir;
    }

    public string html {
        get {
            return "<h3>Work</h3>" + populationInfo +
                   "<h3>Development</h3>" + structureInfo;
        }
    }

    private string populationInfo {
        get {
            // The total sums the four worker groups; 10 farmers, 5 industry, 3 service and 2
            // unemployed show 20, beside the income from CalcIncome.
            int totalPop = m_Region.farmers + m_Region.industry + m_Region.service + m_Region.unemployed;
            return "<table class=\"deflist\" width=\"100%\">\n" +
"  <tr><th>&nbsp;</th><th>Amount</th><th>Income</th></tr>\n" +
"  <tr><th>Farmers</th><td>" + m_Region.farmers + "</td><td>x " + m_Region.perFarmerIncome + "</td></tr>\n" +
"  <tr><th>Industry</th><td>" + m_Region.industry + "</td><td>x " + m_Region.perIndustryIncome + "</td></tr>\n" +
"  <tr><th>Service</th><td>" + m_Region.service + "</td><td>x " + m_Region.perServiceIncome + "</td></tr>\n" +
"  <tr><th>Unemployed</th><td>" + m_Region.unemployed + "</td><td>&nbsp;</td></tr>\n" +
"  <tr><th>Total</th><th>" + totalPop + "</th><th>" + m_Region.CalcIncome() + "</th></tr>\n" +
"</table>";
        }
    }

    private string structureInfo 
    {
        get {
            string s = "<table class=\"deflist\" width=\"100%\">\n" +
"  <tr><th>&nbsp;</th><th>Level</th><th>Upkeep</th><th>&nbsp;</th></tr>" + 
  "  <tr><th>Infrastructure</th><td>" + m_Region.infrastructure + "</td><td>" + m_Region.infrastructureUpkeep + "</td><td>";

            // An Upgrade link appears only while the level is below its maximum, pointing at the
            // URL the region builds for the named message; at the maximum a blank cell takes its
            // place.
            if (m_Region.infrastructure < InternalRegion.kMaxInfrastructure) {
                s += "<a href=\"" + m_Region.URLForMessage("UpgradeInfrastructure") + "\">Upgrade</a>\n";
            }
            else {
                s += "&nbsp;";
            }

            s += "</td></tr>\n" +
                "<tr><th>Education</th><td>" + m_Region.education + "</td><td>" + m_Region.educationUpkeep + "</td><td>";

            // Education follows the same rule with its own maximum and message.
            if (m_Region.education < InternalRegion.kMaxEducation) {
                s += "<a href=\"" + m_Region.URLForMessage("UpgradeEducation") + "\">Upgrade</a>\n";
            }
            else {
                s += "&nbsp;";
            }

            s += "</tr>\n</table>\n";

            return s;
        }
    }

    public string htmlDetailed {
        get {
            return this.html;
        }
    }
}

public struct MilInfo : IRendersHTML {
    private int units;
    public MilInfo(int u) {
        units = u;
    }

    public string html {
        get {
            // The more link points at # and carries no unit data.
            return "<table class=\"deflist\"><tr><th>Units</th><td>" + 
                   units + "</td></tr></table>\n" + 
                   "<a class=\"more\" href=\"#\">more</a>\n";
        }
    }

    public string htmlDetailed {
        get {
            return html;
        }
    }
}
