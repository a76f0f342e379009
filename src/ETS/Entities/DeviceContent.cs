/*
 * Content entry that also keeps the iMainCtrl and iType it was listed under.
 */
using ClrLib.ContentMapper;
using System;

namespace ETS.Entities
{
    public class DeviceContent : Content
    {
        public UInt32 iMainCtrl { get; set; }
        public int iType { get; set; }
    }
}
