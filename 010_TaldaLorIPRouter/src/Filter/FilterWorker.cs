/*
 * Decides whether a telegram is forwarded, using one rule list for inbound traffic and another for
 * outbound. Telegrams whose destination is not a group address are always forwarded. Group
 * telegrams are split into one, two or three address parts according to the configured
 * GroupAddressType, and each part is checked against that level's range in each rule. A telegram
 * passes as soon as one rule matches every checked part, so an empty list blocks all group
 * telegrams. UpdateFilterRules swaps the addressing type and both lists together.
 */
namespace TaldaLor.IP.Router.Filter;

using System.Collections.Generic;
using TaldaLor.Interface.Driver;
using GroupAddressType = TaldaLor.IP.Router.Common.Filters.GroupAddressType;
using TaldaLor.Interface;
using TaldaLor.IP.Router.Common.Filters;

internal class FilterWorker
{
    private GroupAddressType groupAddressType;
    private List<FilterRule> inboundFilterRules;
    private List<FilterRule> outboundFilterRules;

    /// <summary>
    /// The lists are stored as given, without the null-to-empty replacement that UpdateFilterRules
    /// applies, so a null list here makes the next foreach over it throw.
    /// </summary>
    internal FilterWorker(
      GroupAddressType groupAddressType,
      List<FilterRule> inboundFilterRules,
      List<FilterRule> outboundFilterRules)
    {
      this.groupAddressType = groupAddressType;
      this.inboundFilterRules = inboundFilterRules;
      this.outboundFilterRules = outboundFilterRules;
    }

    internal void UpdateFilterRules(
      List<FilterRule> inboundFilterRules,
      List<FilterRule> outboundFilterRules,
      GroupAddressType groupAddressType)
    {
      this.groupAddressType = groupAddressType;
      // A null list becomes empty, which blocks every group-addressed telegram in that direction
      // instead of throwing.
      this.inboundFilterRules = inboundFilterRules ?? new List<FilterRule>();
      this.outboundFilterRules = outboundFilterRules ?? new List<FilterRule>();
    }

    internal bool ForwardInboundTelegram(DestinationAddressType destinationAddressType, byte[] telegram) => this.ForwardTelegram(destinationAddressType, telegram, this.inboundFilterRules);

    internal bool ForwardOutboundTelegram(DestinationAddressType destinationAddressType, byte[] telegram) => this.ForwardTelegram(destinationAddressType, telegram, this.outboundFilterRules);

    private bool ForwardTelegram(
      DestinationAddressType destinationAddressType,
      byte[] telegram,
      List<FilterRule> filterRules)
    {
      // Only group addresses are filtered; other destination types skip the rules entirely.
      if (destinationAddressType != DestinationAddressType.GroupAddress)
        return true;
      switch (this.groupAddressType)
      {
        case GroupAddressType.Free:
          return FilterWorker.ForwardTelegramOneLevel(telegram, filterRules);
        case GroupAddressType.Prefixed:
          return FilterWorker.ForwardTelegramTwoLevel(telegram, filterRules);
        case GroupAddressType.ThreeLvl:
          return FilterWorker.ForwardTelegramThreeLevel(telegram, filterRules);
        // An addressing type outside the three handled ones blocks the telegram.
        default:
          return false;
      }
    }

    /// <summary>
    /// One level: the first two bytes are decoded as a single value and tested against the first range only.
    /// The telegram needs at least two bytes.
    /// </summary>
    private static bool ForwardTelegramOneLevel(
      byte[] telegram,
      List<FilterRule> filterRules)
    {
      ushort num1 = telegram.DecodeUInt16(0);
      foreach (FilterRule filterRule in filterRules)
      {
        FilterRange range = filterRule.SrcRange;
        ushort num2;
        if (FilterWorker.ValueInRange(num1, range))
        {
          num2 = 0;
        }
        else
        {
          num2 = 1;
        }
        if (num2 == 0)
          return true;
      }
      return false;
    }

    private static bool ForwardTelegramTwoLevel(
      byte[] telegram,
      List<FilterRule> filterRules)
    {
      // The top five bits of the first byte form the first part; for 0x0A this gives 1.
      ushort num1 = (ushort)((uint)telegram[0] >> 3);
      byte[] numArray = new byte[2];
      // The low three bits of the first byte and the whole second byte are packed into a new
      // two-byte array and decoded as one value for the second part.
      numArray[0] = (byte)((uint)telegram[0] & 7U);
      numArray[1] = telegram[1];
      int index = 0;
      ushort num2 = numArray.DecodeUInt16(index);
      // A rule matches only when both parts fall within their ranges; a first-part match with a
      // second-part miss moves on to the next rule.
      foreach (FilterRule filterRule in filterRules)
      {
        ushort num3;
        int num4;
        FilterRange range1 = filterRule.SrcRange;
        FilterRange range2 = filterRule.DestRange;
        if (FilterWorker.ValueInRange(num1, range1))
        {
          num3 = 0;
        }
        else
        {
          num3 = 1;
        }
        if (num3 == 0)
        {
          if (FilterWorker.ValueInRange(num2, range2))
          {
            num4 = 0;
          }
          else
          {
            num4 = 1;
          }
          if (num4 == 0)
            return true;
        }
      }
      return false;
    }

    private static bool ForwardTelegramThreeLevel(
      byte[] telegram,
      List<FilterRule> filterRules)
    {
      // First byte 0x0A and second byte 0x05 split into 1 from the top five bits, 2 from the low
      // three bits, and 5 from the whole second byte.
      ushort num1 = (ushort)((uint)telegram[0] >> 3);
      ushort num2 = (ushort)((uint)telegram[0] & 7U);
      ushort num3 = (ushort)telegram[1];
      // The third part is tested against the rule's ServiceTypes range, and each later test runs
      // only if the earlier part matched.
      foreach (FilterRule fr in filterRules)
      {
        FilterRange range1 = fr.SrcRange;
        FilterRange range2 = fr.DestRange;
        FilterRange range3 = fr.ServiceTypes;
        int num4;
        int num5;
        int num6;
        if (FilterWorker.ValueInRange(num1, range1))
        {
          num4 = 0;
        }
        else
        {
          num4 = 1;
        }
        if (num4 == 0)
        {
          if (FilterWorker.ValueInRange(num2, range2))
          {
            num5 = 0;
          }
          else
          {
            num5 = 1;
          }
          if (num5 == 0)
          {
            if (FilterWorker.ValueInRange(num3, range3))
            {
              num6 = 0;
            }
            else
            {
              num6 = 1;
            }
            if (num6 == 0)
              return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Both bounds are inclusive, so a range from 3 to 3 matches exactly the value 3.
    /// </summary>
    private static bool ValueInRange(ushort value, FilterRange range) => (int)value >= (int)range.From && (int)value <= (int)range.To;
}
