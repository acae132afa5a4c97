/*
 * Maps a characteristic name and a file version to a fixed address held in a static two-level
 * lookup table. TryFindPstAddressAndData takes the characteristic name and a FileModuleInfo,
 * builds a version key from the module's Pst fields and returns the matching address, if there is
 * one. No other state is involved.
 */
using System;
using System.Collections.Generic;
using BrameVex.DiagProtocolInterface;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Commands
{
    public static class CustomOptionDefinitions
    {
        /// <summary>
        /// The outer key is the characteristic name, matched exactly and case-sensitively. The
        /// inner key is (file id, major, minor, patch) and the value is the address. Tuple uses
        /// value equality, so a freshly built tuple finds an entry with the same four values. The
        /// addresses exceed int.MaxValue, so unchecked casts store them as negative ints; cast back
        /// to uint to read the intended value. For example, "CardTag_Blur" with (0x4145534D, 0xB,
        /// 0x0, 0x70) gives 0x8021d076. Only "CardTagConfigD.Actual" has the 0xB/0x1 rows, so those
        /// versions fail to match under the other two names.
        /// </summary>
        public static readonly Dictionary<string, Dictionary<Tuple<uint, int, int, int>, int>> CustomOptionAddresses = new Dictionary<string, Dictionary<Tuple<uint, int, int, int>, int>>()
        {
            {  "CardTagConfigD.Actual", new Dictionary<Tuple<uint, int, int, int>, int>()
            {
                { Tuple.Create(0x4145534Du, 0xA, 0x2, 0x3C), unchecked((int)0x801fcf3c)},
                { Tuple.Create(0x4145534Du, 0xB, 0x0, 0x70), unchecked((int)0x8021cfb0)},
                { Tuple.Create(0x4145534Du, 0xB, 0x0, 0x64), unchecked((int)0x8021cfa4)},
                { Tuple.Create(0x4145534Du, 0xB, 0x0, 0x83), unchecked((int)0x8021cfc3)},
                { Tuple.Create(0x4145534Du, 0xB, 0x0, 0x77), unchecked((int)0x8021cfb7)},
                { Tuple.Create(0x4145534Du, 0xB, 0x0, 0x76), unchecked((int)0x8021cfb6)},
                { Tuple.Create(0x4145534Du, 0xC, 0x2, 0x5D), unchecked((int)0x80221636) },
                { Tuple.Create(0x4145534Du, 0xC, 0x2, 0x6E), unchecked((int)0x80221647) },
                { Tuple.Create(0x4145534Du, 0xA, 0x2, 0x3E), unchecked((int)0x801fcf3e)},
                { Tuple.Create(0x4145534Du, 0xE, 0x1, 0x3E), unchecked((int)0x8022cd8e)},
                { Tuple.Create(0x4145534Du, 0xE, 0x1, 0x3C), unchecked((int)0x8022cd8c)},
                { Tuple.Create(0x4145534Du, 0xB, 0x1, 0x90), unchecked((int)0x8021742c)},
                { Tuple.Create(0x4145534Du, 0xB, 0x1, 0x8D), unchecked((int)0x80217429)},
                { Tuple.Create(0x4145534Du, 0xB, 0x1, 0xDB), unchecked((int)0x802174b7)},
                { Tuple.Create(0x4145534Du, 0xB, 0x1, 0xD9), unchecked((int)0x802174b5)},
            } },
            { "CardTagConfigD.B",  new Dictionary<Tuple<uint, int, int, int>, int>()
            {
                { Tuple.Create(0x4145534Du, 0xA, 0x2, 0x3E), unchecked((int)0x801fd032)},
                { Tuple.Create(0x4145534Du, 0xE, 0x1, 0x3E), unchecked((int)0x8022cf84)},
                { Tuple.Create(0x4145534Du, 0xE, 0x1, 0x3C),  unchecked((int)0x8022cf82)},
                { Tuple.Create(0x4145534Du, 0xB, 0x0, 0x70),  unchecked((int)0x8021cfc6)},
                { Tuple.Create(0x4145534Du, 0xB, 0x0, 0x64),  unchecked((int)0x8021cfba)},
                { Tuple.Create(0x4145534Du, 0xB, 0x0, 0x83),  unchecked((int)0x8021cfd9)},
                { Tuple.Create(0x4145534Du, 0xB, 0x0, 0x77),  unchecked((int)0x8021cfcd)},
                { Tuple.Create(0x4145534Du, 0xB, 0x0, 0x76),  unchecked((int)0x8021cfcc)},
                { Tuple.Create(0x4145534Du, 0xC, 0x2, 0x5D),  unchecked((int)0x802216ac) },
                { Tuple.Create(0x4145534Du, 0xC, 0x2, 0x6E),  unchecked((int)0x802216bd) }
            } }, 
            { "CardTag_Blur", new Dictionary<Tuple<uint, int, int, int>, int>()
            {
                { Tuple.Create(0x4145534Du, 0xA, 0x2, 0x3E), unchecked((int)0x801fd0e2)},
                { Tuple.Create(0x4145534Du, 0xE, 0x1, 0x3E), unchecked((int)0x8022d034)},
                { Tuple.Create(0x4145534Du, 0xE, 0x1, 0x3C), unchecked((int)0x8022d032)},
                { Tuple.Create(0x4145534Du, 0xB, 0x0, 0x70), unchecked((int)0x8021d076)},
                { Tuple.Create(0x4145534Du, 0xB, 0x0, 0x64), unchecked((int)0x8021d06a)},
                { Tuple.Create(0x4145534Du, 0xB, 0x0, 0x83), unchecked((int)0x8021d089)},
                { Tuple.Create(0x4145534Du, 0xB, 0x0, 0x77), unchecked((int)0x8021d07d)},
                { Tuple.Create(0x4145534Du, 0xB, 0x0, 0x76), unchecked((int)0x8021d07c)},
                { Tuple.Create(0x4145534Du, 0xC, 0x2, 0x5D), unchecked((int)0x8022175a) },
                { Tuple.Create(0x4145534Du, 0xC, 0x2, 0x6E), unchecked((int)0x8022176b) }
            } }

        };
        /// <summary>
        /// Returns true and the address only when both the name and the exact four-part version are
        /// present. Otherwise it returns false with Address set to 0.
        /// </summary>
        public static bool TryFindPstAddressAndData(
            FileModuleInfo fileInfo,
            string a2lCharacteristic,
            out int Address)
        {
            // The && short-circuits, so the version key is built only after the name is found.
            // PstFileId is cast to uint so the tuple's type matches the inner key type Tuple<uint,
            // int, int, int>.
            if (CustomOptionAddresses.TryGetValue(a2lCharacteristic, out var optionAddresses) &&
                optionAddresses.TryGetValue(
                    Tuple.Create((uint)fileInfo.PstFileId, fileInfo.PstFileMajor, fileInfo.PstFileMinor,
                        fileInfo.PstFilePatch), out var address))
            {
                Address = address;
                return true;
            }
            // An out parameter must be assigned on every path. Because 0 is only a placeholder,
            // callers must check the returned bool instead of testing Address.
            Address = 0;
            return false;
        }
    }
}
