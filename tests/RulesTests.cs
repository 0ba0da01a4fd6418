/*
 * Pins down the add-in's standalone pieces without driving the Office UI: the dial-rule
 * normalisation in QuavaNorRibbon.CallingRule, the number/extension split of
 * SoltaRiaRegion.PBX_REGEX, RestClient's request modes, and the match between the ribbon XML and
 * the ribbon's public callbacks. The REST test reaches the server through Phone.Server, whose
 * static initializer starts it on first access.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using BellaRex.Properties;
using Xunit;

namespace BellaRex.Tests
{
    public class RulesTests
    {
        /// <summary>
        /// Each row runs CallingRule with the settings assigned below; text with no digits at all
        /// is expected to give an empty string.
        /// </summary>
        [Theory]
        [InlineData("1", "123-4567", "15551234567")]            // local number: country and area code added
        [InlineData("1", "(212) 555-0100", "12125550100")]      // ten digits: country code added
        [InlineData("1", "+44 20 7946 0958", "011442079460958")] // foreign: + becomes the international prefix
        [InlineData("1", "+1 212 555 0100", "12125550100")]     // own country: + dropped
        [InlineData("44", "20 7946 0958", "442079460958")]      // shorter than the dial length: country code added
        [InlineData("1", "no number", "")]
        public void CallingRule(string countryCode, string number, string expected)
        {
            // Settings.Default is one shared instance, so these values stay for later tests; only
            // the country code, the one value these rows vary, is put back in the finally block.
            Settings s = Settings.Default;
            s.skyCountryCode = countryCode;
            s.skyAreaCode = "555";
            s.skyInternatioanlPrefix = "011";
            s.skyDefaultDialLength = "11";
            try
            {
                // CallingRule is static and its results change with skyCountryCode, so it reads
                // the settings at call time and the assignments above must come first.
                Assert.Equal(expected, QuavaNorRibbon.CallingRule(number));
            }
            finally
            {
                s.skyCountryCode = "1";
            }
        }

        [Fact]
        public void PbxRegexSplitsNumberAndExtension()
        {
            // This case expects group 1 to hold only the number and group 2 to stay empty when
            // digits come before the extension; group 2 is expected to hold the extension only
            // when the text has no number, as in the second case.
            var withNumber = SoltaRiaRegion.PBX_REGEX.Match("555-123-4567 x 204");
            Assert.Equal("555-123-4567", withNumber.Groups[1].Value);
            Assert.Equal("", withNumber.Groups[2].Value);

            var extensionOnly = SoltaRiaRegion.PBX_REGEX.Match("Ext. 204");
            Assert.Equal("", extensionOnly.Groups[1].Value);
            Assert.Equal("204", extensionOnly.Groups[2].Value);
        }

        [Fact]
        public void RestClientErrorPath()
        {
            // The password is appended per request, so one prefix serves both the wrong and the
            // right login.
            string auth = Phone.Server.Url + "ns-controller/?action=auth&username=alice&password=";
            // Plain MakeRequest lets a failing HTTP status surface as a WebException, while the
            // overload given false returns the error response body instead.
            Assert.Throws<WebException>(() => new RestClient(auth + "wrong").MakeRequest());
            Assert.Equal("{\"error\":\"Invalid username or password\"}", new RestClient(auth + "wrong").MakeRequest("", false));
            // MakeRequest2xx is expected to return text holding the status code when a reply is
            // not 2xx: an API POST without a token gives 401, and a good login gives an empty
            // string.
            Assert.Contains("401", new RestClient(Phone.Server.Url + "ns-api/") { Method = HttpVerb.POST, PostData = "object=call" }.MakeRequest2xx());
            Assert.Equal("", new RestClient(auth + Phone.Password).MakeRequest2xx());
        }

        // The embedded interop types are hidden from other assemblies at compile time.
        static readonly Type IRibbonControl = typeof(QuavaNorRibbon).Assembly.GetType("Microsoft.Office.Core.IRibbonControl");
        static readonly Type IRibbonUI = typeof(QuavaNorRibbon).Assembly.GetType("Microsoft.Office.Core.IRibbonUI");

        // Office calls each callback by the name the XML gives it, with the arguments of its kind.
        [Fact]
        public void RibbonXmlBindsExistingCallbacksWithTheRightArity()
        {
            // Each attribute whose name is a known callback kind is mapped to the parameter types
            // and the return type that Office passes for that kind.
            var xml = XDocument.Parse(new QuavaNorRibbon().GetCustomUI("Microsoft.Outlook.Explorer"));
            var bound = new HashSet<string>();
            foreach (var attribute in xml.Descendants().Attributes())
            {
                string control = attribute.Parent.Name.LocalName;
                Type[] args;
                Type result = typeof(void);
                switch (attribute.Name.LocalName)
                {
                    case "onLoad": args = new[] { IRibbonUI }; break;
                    case "getVisible": case "getPressed": args = new[] { IRibbonControl }; result = typeof(bool); break;
                    case "getLabel": case "getText": case "getContent": args = new[] { IRibbonControl }; result = typeof(string); break;
                    case "getImage": args = new[] { IRibbonControl }; result = typeof(Image); break;
                    case "onChange": args = new[] { IRibbonControl, typeof(string) }; break;
                    case "onAction":
                        // Buttons get only the control; check boxes and toggle buttons also
                        // receive the pressed state, and any other control that uses onAction
                        // fails the assert below.
                        args = control == "button" ? new[] { IRibbonControl } : new[] { IRibbonControl, typeof(bool) };
                        Assert.Contains(control, new[] { "button", "checkBox", "toggleButton" });
                        break;
                    // Attributes that are not callbacks, such as ids and labels, are skipped.
                    default: continue;
                }
                // GetMethod with a type array finds only a public method whose parameters match
                // exactly, so a wrong arity or parameter type gives null and fails the next
                // assert, which names the callback, the attribute and the control.
                var method = typeof(QuavaNorRibbon).GetMethod(attribute.Value, args);
                Assert.True(method != null, attribute.Value + " for " + attribute.Name + " on " + control);
                Assert.Equal(result, method.ReturnType);
                bound.Add(attribute.Value);
            }

            // Every public callback has its control; the dynamic menus' buttons call the two
            // dynamic clicks, and HyperLinkResolve has an empty body.
            var callbacks = typeof(QuavaNorRibbon).GetMethods()
                .Where(m => !m.IsStatic && m.GetParameters().Length > 0 && m.GetParameters()[0].ParameterType == IRibbonControl)
                .Select(m => m.Name);
            // Except removes every bound name, so exactly these three public callbacks must be
            // left over; a new callback missing from the XML, or one of these three gaining a
            // binding, changes the set and fails.
            Assert.Equal(new[] { "HyperLinkResolve", "QuavaNorContactDialerDynamicClick", "QuavaNorContactDialerDynamicClickFax" },
                callbacks.Except(bound).OrderBy(n => n));
        }
    }
}
