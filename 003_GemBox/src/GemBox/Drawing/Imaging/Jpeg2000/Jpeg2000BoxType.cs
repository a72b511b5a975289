/*
 * Lists JP2 and JPX box types, each value being the four-character box type packed big-endian into
 * an int, with a Description naming the box. A reader can compare the 32-bit type field of a box
 * header directly against these members. The descriptions mark required boxes and superboxes,
 * which contain further boxes instead of raw data.
 */
namespace GemBox.Drawing.Imaging.Jpeg2000 {
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Every first character is ASCII below 0x80, so the shift by 24 never sets the sign bit and
    /// all values stay positive; for example, ftyp packs 0x66, 0x74, 0x79 and 0x70 into 0x66747970.
    /// Types shorter than four characters are padded with 0x20 spaces, as in jP, res, xml, url, lbl
    /// and grp, and jP packs 'j', 'P' and two spaces.
    /// </summary>
    internal enum Jpeg2000BoxType {

        // Types:
        [Description("JPEG 2000 Signature box (required)")]
        jP = ('j' << 24) | ('P' << 16) | (0x20 << 8) | 0x20,
        /// <summary>
        /// The file type box follows the signature box and gives the brand and compatibility list.
        /// </summary>
        [Description("File Type box (required)")]
        ftyp = ('f' << 24) | ('t' << 16) | ('y' << 8) | 'p',
        /// <summary>
        /// jp2h is a superbox that holds ihdr, bpcc, colr, pclr, cmap, cdef and res, and its first
        /// child is ihdr.
        /// </summary>
        [Description("JP2 Header box (required superbox)")]
        jp2h = ('j' << 24) | ('p' << 16) | ('2' << 8) | 'h',
        [Description("Image Header box (required)")]
        ihdr = ('i' << 24) | ('h' << 16) | ('d' << 8) | 'r',
        [Description("Bits Per Component box")]
        bpcc = ('b' << 24) | ('p' << 16) | ('c' << 8) | 'c',
        [Description("Colour Specification box (required)")]
        colr = ('c' << 24) | ('o' << 16) | ('l' << 8) | 'r',
        /// <summary>
        /// pclr and cmap work together: the palette expands one component into several channels,
        /// and cmap assigns those channels.
        /// </summary>
        [Description("Palette box")]
        pclr = ('p' << 24) | ('c' << 16) | ('l' << 8) | 'r',
        [Description("Component Mapping box")]
        cmap = ('c' << 24) | ('m' << 16) | ('a' << 8) | 'p',
        [Description("Channel Definition box")]
        cdef = ('c' << 24) | ('d' << 16) | ('e' << 8) | 'f',
        /// <summary>
        /// res holds resc and resd, which give the capture resolution and the default display
        /// resolution.
        /// </summary>
        [Description("Resolution box (superbox)")]
        res = ('r' << 24) | ('e' << 16) | ('s' << 8) | 0x20,
        [Description("Capture Resolution box")]
        resc = ('r' << 24) | ('e' << 16) | ('s' << 8) | 'c',
        [Description("Default Display Resolution box")]
        resd = ('r' << 24) | ('e' << 16) | ('s' << 8) | 'd',
        /// <summary>
        /// jp2c holds the raw codestream, which begins with the SOC marker.
        /// </summary>
        [Description("Contiguous Codestream box (required)")]
        jp2c = ('j' << 24) | ('p' << 16) | ('2' << 8) | 'c',
        [Description("Intellectual Property box")]
        jp2i = ('j' << 24) | ('p' << 16) | ('2' << 8) | 'i',
        [Description("XML box")]
        xml = ('x' << 24) | ('m' << 16) | ('l' << 8) | 0x20,
        /// <summary>
        /// A uuid box carries vendor data identified by a 16-byte UUID after the box header, and
        /// uinf groups ulst and url to point to more information.
        /// </summary>
        [Description("UUID box")]
        uuid = ('u' << 24) | ('u' << 16) | ('i' << 8) | 'd',
        [Description("UUID Info box (superbox)")]
        uinf = ('u' << 24) | ('i' << 16) | ('n' << 8) | 'f',
        [Description("UUID List box")]
        ulst = ('u' << 24) | ('l' << 16) | ('s' << 8) | 't',
        [Description("URL box")]
        url = ('u' << 24) | ('r' << 16) | ('l' << 8) | 0x20,
        /// <summary>
        /// Boxes named JPX from here on belong to the extended format, in which rreq is required.
        /// </summary>
        [Description("JPX Reader Requirements box (required)")]
        rreq = ('r' << 24) | ('r' << 16) | ('e' << 8) | 'q',
        [Description("JPX Codestream Header box (superbox)")]
        jpch = ('j' << 24) | ('p' << 16) | ('c' << 8) | 'h',
        [Description("JPX Compositing Layer Header box (superbox)")]
        jplh = ('j' << 24) | ('p' << 16) | ('l' << 8) | 'h',
        [Description("JPX Colour Group box (superbox)")]
        cgrp = ('c' << 24) | ('g' << 16) | ('r' << 8) | 'p',
        [Description("JPX Opacity box")]
        opct = ('o' << 24) | ('p' << 16) | ('c' << 8) | 't',
        [Description("JPX Codestream Registration box")]
        creg = ('c' << 24) | ('r' << 16) | ('e' << 8) | 'g',
        [Description("JPX Data Reference box")]
        dtbl = ('d' << 24) | ('t' << 16) | ('b' << 8) | 'l',
        /// <summary>
        /// ftbl holds an flst whose fragments can refer to other files through dtbl entries, so the
        /// codestream bytes need not lie inside this file.
        /// </summary>
        [Description("JPX Fragment Table box")]
        ftbl = ('f' << 24) | ('t' << 16) | ('b' << 8) | 'l',
        [Description("JPX Fragment List box")]
        flst = ('f' << 24) | ('l' << 16) | ('s' << 8) | 't',
        [Description("JPX Cross-Reference box")]
        cref = ('c' << 24) | ('r' << 16) | ('e' << 8) | 'f',
        [Description("JPX Media Data box")]
        mdat = ('m' << 24) | ('d' << 16) | ('a' << 8) | 't',
        [Description("JPX Composition box (superbox)")]
        comp = ('c' << 24) | ('o' << 16) | ('m' << 8) | 'p',
        [Description("JPX Composition Options box")]
        copt = ('c' << 24) | ('o' << 16) | ('p' << 8) | 't',
        [Description("JPX Instruction Set box")]
        inst = ('i' << 24) | ('n' << 16) | ('s' << 8) | 't',
        /// <summary>
        /// asoc links its first child to the boxes that follow it, for example an nlst or lbl that
        /// labels XML or ROI data.
        /// </summary>
        [Description("JPX Association box (superbox)")]
        asoc = ('a' << 24) | ('s' << 16) | ('o' << 8) | 'c',
        [Description("JPX Number List box")]
        nlst = ('n' << 24) | ('l' << 16) | ('s' << 8) | 't',
        [Description("JPX Label box")]
        lbl = ('l' << 24) | ('b' << 16) | ('l' << 8) | 0x20,
        [Description("JPX Binary Filter box")]
        bfil = ('b' << 24) | ('f' << 16) | ('i' << 8) | 'l',
        [Description("JPX Desired Reproductions box (superbox)")]
        drep = ('d' << 24) | ('r' << 16) | ('e' << 8) | 'p',
        [Description("JPX Graphics Technology Standard Output box")]
        gtso = ('g' << 24) | ('t' << 16) | ('s' << 8) | 'o',
        [Description("JPX ROI Description box")]
        roid = ('r' << 24) | ('o' << 16) | ('i' << 8) | 'd',
        [Description("JPX Digital Signature box")]
        chck = ('c' << 24) | ('h' << 16) | ('c' << 8) | 'k',
        [Description("JPX MPEG-7 Binary box")]
        mp7b = ('m' << 24) | ('p' << 16) | ('7' << 8) | 'b',
        [Description("JPX Free box")]
        free = ('f' << 24) | ('r' << 16) | ('e' << 8) | 'e',
        [Description("JPX Pixel Format box")]
        pxfm = ('p' << 24) | ('x' << 16) | ('f' << 8) | 'm',
        [Description("JPX Compositing Layer Extensions box")]
        jclx = ('j' << 24) | ('c' << 16) | ('l' << 8) | 'x',
        [Description("JPX Compositing Layer Extensions Info box")]
        jlxi = ('j' << 24) | ('l' << 16) | ('x' << 8) | 'i',
        [Description("JPX Multiple Codestream box")]
        j2cx = ('j' << 24) | ('2' << 16) | ('c' << 8) | 'x',
        [Description("JPX Multiple Codestream Info box")]
        j2ci = ('j' << 24) | ('2' << 16) | ('c' << 8) | 'i',
        [Description("JPX Grouping box")]
        grp = ('g' << 24) | ('r' << 16) | ('p' << 8) | 0x20,
        [Description("JPX Decomposed XML box")]
        dxml = ('x' << 24) | ('m' << 16) | ('l' << 8) | 'd',
        [Description("JPX XML Header box")]
        hxml = ('x' << 24) | ('m' << 16) | ('l' << 8) | 'h',
    }
}
