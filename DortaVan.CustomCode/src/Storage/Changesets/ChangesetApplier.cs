/*
 * Decodes a flat changeset into a map from target address to byte value, and later writes those
 * bytes into a map image. The decoding happens once in the private constructor, so each factory
 * method fixes the record size: 4 bytes for OTS changesets and 5 for custom code changesets. In
 * both cases only the first four bytes of a record are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using NLog;
 
namespace DortaVan.CustomCode.Storage.Changesets;

public class ChangesetApplier
{
    private readonly int _pointerSize;
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    private readonly Dictionary<uint, byte> _executionPlan = new();
    
    private ChangesetApplier(byte[] modificationData, int pointerSize)
    {
        _pointerSize = pointerSize;
        CreateExecutionPlan(modificationData);
    }
    
    /// <summary>
    /// Each record starts with a 3-byte big-endian address followed by the new byte, so record 01
    /// 02 03 FF sets address 0x010203 to 0xFF. The address bytes go to indexes 1 to 3 of a 4-byte
    /// array, which is reversed and read with BitConverter; on a little-endian host this gives
    /// 0x00010203. A repeated address makes Dictionary.Add throw, and a truncated final record
    /// throws on slicing or indexing. Both cases are logged and rethrown.
    /// </summary>
    private void CreateExecutionPlan(byte[] data)
    {
        try
        {
            var counter = 0;
            while (counter < data.Length)
            {
                var addr = new byte[4];
                RuntimeHelpers.GetSubArray(data, new Range(counter, counter + 3))
                    .CopyTo(addr, 1);
                addr = addr.Reverse().ToArray();
                var targetAddr = BitConverter.ToUInt32(addr);
                var changeValue = data[counter + 3];

                _executionPlan.Add(targetAddr, changeValue);

                counter += _pointerSize;
            }
        }
        catch (Exception e)
        {
            Logger.Error(e, "Exception while create execution plan for changes to stock file");
            throw;
        }
    }

    public void ApplyTo(byte[] data)
    {
        // An address outside data throws IndexOutOfRangeException, and entries written before it
        // stay written.
        foreach (var (key, value) in _executionPlan) data[key] = value;
    }

    public static ChangesetApplier ForOtsChangeset(byte[] data)
    {
        return new(data, 4);
    }

    public static ChangesetApplier CreateForCustomCodeChangeset(byte[] data)
    {
        return new(data, 5);
    }
}
