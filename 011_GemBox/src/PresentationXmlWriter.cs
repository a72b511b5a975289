    internal sealed partial class PresentationXmlWriter : PackageWriterBase
    {
        /// <summary>
        /// Asks the object returned by a.caez() to create a part named b, with the content type
        /// from ContentTypes.abaa.uwm(); the three boolean flags go to axct unchanged.
        /// </summary>
        private static PackagePart CreatePresentationPart(dje_zHESZ2GE9DM547Q4VTZZSZ_ejd a, string b)
        {
            return a.caez().axct(ContentTypes.abaa.uwm(), b, true, true, false);
        }
        /// <summary>
        /// Returns cbvp, the presentation document that every write step in this class reads from.
        /// </summary>
        public override object GetSourceDocument()
        {
            return cbvp;
        }
        /// <summary>
        /// Works in a fixed order. First this part is handed to the shared context ajpg() and
        /// linked from the package. Then the optional bver link, the stored relations and the
        /// custom XML parts are added to this part. Then WritePresentation writes the body, and
        /// last the relations found in drawing tags are added through adhi.
        /// </summary>
        protected override void WriteContent(ContentWriter a)
        {
            ajpg().qll(mab());
            // The package-level collection xyg().arzc() gets an entry that points at this part,
            // typed by ContentTypes.abaa.uwe().
            ajpg().xyg().arzc().amje(ContentTypes.abaa.uwe(), mab());
            // Without bver no link is made; with it, ajpg().qmg resolves bver to a part that this
            // part links to under the ContentTypes.aazy type.
            if (cbvp.bver != null)
            {
                mab().arzc().amje(ContentTypes.aazy.uwe(), ajpg().qmg(cbvp.bver));
            }
            CustomXmlPartWriter d;
            // The null-conditional chain makes f null when qlj() or anhz() returns null, and the
            // loop is then skipped. Otherwise each stored relation is added to this part again,
            // with its own type bhrj() and a target that xyk resolves from bhrn().
            System.Collections.Generic.IDictionary<string, PartRelation> f = ajpg().qlj()?.anhz()?.sko();
            if (f != null)
            {
                foreach (PartRelation g in f.Values)
                {
                    mab().arzc().amje(g.bhrj(), ajpg().xyk(g.bhrn()));
                }
            }
            // Each custom XML part is written as two parts: its own part, linked from this part,
            // and a data part for e.budy(), linked from the custom XML part rather than from this
            // one. A document with no custom XML parts skips both.
            foreach (GemBox.Presentation.CustomXmlPart e in cbvp.CustomXmlParts)
            {
                d = new CustomXmlPartWriter(ajpg(), e);
                mab().arzc().amje(PackageNames.kwf.uwe(), d.mab());
                // Records the written part under e in the context map qlw; the indexer assignment
                // replaces an earlier entry for the same key instead of throwing.
                ajpg().qlw()[e] = d.mab();
                // mac runs on each writer only after its part has been linked and recorded, and
                // the data writer is created only after the custom XML writer has run.
                d.mac();
                CustomXmlDataWriter h = new CustomXmlDataWriter(ajpg(), e.budy());
                d.mab().arzc().amje(PackageNames.kwg.uwe(), h.mab());
                h.mac();
            }
            // Runs before the tagged-relation pass. It registers the master, notes master and
            // slide parts in the context and fills cbvq, which WriteCustomShowSlide reads later
            // inside the same call.
            WritePresentation(a);
            foreach (PartRelation i in GetTaggedRelations(cbvp))
            {
                adhi(i);
            }
        }
        /// <summary>
        /// Lazy iterator: nothing is walked until WriteContent enumerates it. It goes through each
        /// slide object from bvfn() and each drawing from its bvnt(). Drawings whose bwrn() is null
        /// are skipped, and the rest contribute whatever the single-data overload yields.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<PartRelation> GetTaggedRelations(GemBox.Presentation.PresentationDocument a)
        {
            foreach (GemBox.Presentation.SlideObject c in a.bvfn())
            {
                foreach (GemBox.Presentation.VisualDrawing d in c.bvnt())
                {
                    if (d.bwrn() == null)
                    {
                        continue;
                    }
                    foreach (PartRelation e in GetTaggedRelations(d.bwrn()))
                    {
                        yield return e;
                    }
                }
            }
        }
        /// <summary>
        /// Yields at most one relation: Tags itself when it is a PartRelation. A null Tags, or a
        /// Tags of any other type, yields nothing.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<PartRelation> GetTaggedRelations(GemBox.Presentation.CustomerDataCollectionData a)
        {
            PartRelation b = a.Tags as PartRelation;
            if (b != null)
            {
                yield return b;
            }
        }
        /// <summary>
        /// Output follows the order of the calls below, so moving a call moves its output in the
        /// written content. All of it sits inside the root scope b, which is disposed at the end of
        /// the method.
        /// </summary>
        private void WritePresentation(ContentWriter a)
        {
            using ContentWriter.WriteScope b = a.thj(ContentTypes.abaa.uwk(), StringTable.aowo(1961885337), StringTable.aowo(1961629009));
            a.thq(StringTable.aowo(1961753078), StringTable.aowo(1961870936));
            a.thq(StringTable.aowo(1961743832), StringTable.aowo(1961629142));
            // NumberSlidesFrom is written only when it is not 1: a value of 1 adds nothing, and a
            // value of 3 writes 3.
            int c = cbvp.SlideSize.NumberSlidesFrom;
            if (c != 1)
            {
                a.thm<int>(StringTable.aowo(1961584985), c);
            }
            // The bvfp() flag is written only when true; false leaves the value out entirely.
            if (cbvp.bvfp())
            {
                a.thm<bool>(StringTable.aowo(1961584941), true);
            }
            WriteMasterSlideIds(a);
            WriteNotesMasterIds(a);
            WriteSlideIds(a);
            WriteSlideSize(a);
            WriteNotesSize(a);
            WriteHeaderFooters(a);
            WriteCustomShows(a);
            ajpi(a, cbvp.bvfe());
            ValueFormatter.lkk(a, cbvp.bvee, StringTable.aowo(1961872888), StringTable.aowo(1961629009), this);
            WriteModifyVerifier(a);
            WriteExtensionList(a);
        }
        private void WriteMasterSlideIds(ContentWriter a)
        {
            using ContentWriter.WriteScope b = a.thj(StringTable.aowo(1961872764), StringTable.aowo(1961629009));
            // Masters are handled in collection order. For each one, MasterPartFactory.afxa
            // creates a new part, which is stored in the context map qlm under the master. That
            // same part, the value of the assignment, is then passed on with the master's SlideId.
            foreach (GemBox.Presentation.MasterSlide d in cbvp.MasterSlides)
            {
                WriteMasterSlideId(a, ajpg().qlm()[d] = MasterPartFactory.afxa(ajpg().xyg()), d.SlideId);
            }
        }
        /// <summary>
        /// Links this part to b under the ContentTypes.abac type. It then writes two values under
        /// the same name string: first the numeric id c, then the reference string e returned by
        /// the link, with an extra second string argument.
        /// </summary>
        private void WriteMasterSlideId(ContentWriter a, PackagePart b, long c)
        {
            using ContentWriter.WriteScope d = a.thj(StringTable.aowo(1961872721), StringTable.aowo(1961629009));
            string e = mab().arzc().amje(ContentTypes.abac.uwe(), b).aegi();
            a.thm<long>(StringTable.aowo(1961876808), c);
            a.thm<string>(StringTable.aowo(1961876808), StringTable.aowo(1961870936), e);
        }
        private void WriteNotesMasterIds(ContentWriter a)
        {
            // With no notes master nothing is written, not even the container scope.
            if (cbvp.MasterNotes == null)
            {
                return;
            }
            using ContentWriter.WriteScope b = a.thj(StringTable.aowo(1961872679), StringTable.aowo(1961629009));
            PackagePart c;
            // The new notes master part is registered through qlq before its reference is written.
            // Unlike masters and slides, it gets no numeric id.
            ajpg().qlq(c = NotesPartFactory.qah(ajpg().xyg()));
            WriteNotesMasterId(a, c);
        }
        private void WriteNotesMasterId(ContentWriter a, PackagePart b)
        {
            using ContentWriter.WriteScope c = a.thj(StringTable.aowo(1961872702), StringTable.aowo(1961629009));
            a.thm<string>(StringTable.aowo(1961876808), StringTable.aowo(1961870936), mab().arzc().amje(ContentTypes.abaf.uwe(), b).aegi());
        }
        private void WriteSlideIds(ContentWriter a)
        {
            // The explicit try/finally disposes scope e even when the loop returns early in the
            // Stop case or throws, the same as a using declaration would.
            ContentWriter.WriteScope e = a.thj(StringTable.aowo(1961872737), StringTable.aowo(1961629009));
            try
            {
                PackagePart f;
                foreach (GemBox.Presentation.Slide c in cbvp.Slides)
                {
                    // Checked before each slide, using the number of slide parts already
                    // registered in qlo() and the document values bvef, bveg and bveh. The second
                    // test only applies when qlo() holds exactly 5 entries and bveh differs from
                    // bvef * 47 + bveg * 59.
                    if (ajpg().qlo().Count == cbvp.bvef - cbvp.bveg - 145 || cbvp.bveh != cbvp.bvef * 47 + cbvp.bveg * 59 && ajpg().qlo().Count == 5)
                    {
                        // Stop returns at once, so this slide and all later ones get no part, no
                        // id entry and no cbvq entry. ContinueAsTrial sets qlz(true) on the
                        // context and carries on with this slide. Any other value throws
                        // FreeLimitReachedException.
                        switch (GemBox.Presentation.ComponentInfo.buci(cbvp))
                        {
                            case GemBox.Presentation.FreeLimitReachedAction.Stop:
                                return;
                            case GemBox.Presentation.FreeLimitReachedAction.ContinueAsTrial:
                                ajpg().qlz(true);
                                break;
                            default:
                                throw new GemBox.Presentation.FreeLimitReachedException(StringTable.aowo(1961584172));
                        }
                    }
                    // Registering the part in qlo() before the id is written raises qlo().Count,
                    // which the check above reads for the next slide.
                    ajpg().qlo()[c] = f = SlidePartFactory.lmv(ajpg().xyg());
                    WriteSlideId(a, f, c);
                }
            }
            finally {
                e.Dispose();
            }
        }
        /// <summary>
        /// Same shape as WriteMasterSlideId, but with the ContentTypes.abae link type. It also
        /// stores the reference string in cbvq under the slide. WriteCustomShowSlide looks slides
        /// up there, so custom shows have to be written after this has run.
        /// </summary>
        private void WriteSlideId(ContentWriter a, PackagePart b, GemBox.Presentation.Slide c)
        {
            using ContentWriter.WriteScope d = a.thj(StringTable.aowo(1961872752), StringTable.aowo(1961629009));
            string e = mab().arzc().amje(ContentTypes.abae.uwe(), b).aegi();
            a.thm<long>(StringTable.aowo(1961876808), c.SlideId);
            a.thm<string>(StringTable.aowo(1961876808), StringTable.aowo(1961870936), e);
            cbvq[c] = e;
        }
        /// <summary>
        /// Custom and Widescreen sizes write Width and Height as formatted by ValueFormatter.llg,
        /// with no size type. Every other type writes dimensions that SizeConverter.atva derives
        /// from type and orientation, plus the SizedFor value itself.
        /// </summary>
        private void WriteSlideSize(ContentWriter a)
        {
            using ContentWriter.WriteScope d = a.thj(StringTable.aowo(1961872789), StringTable.aowo(1961629009));
            GemBox.Presentation.SlideSize b = cbvp.SlideSize;
            GemBox.Presentation.SlideSizeType c = b.SizedFor;
            if (c == GemBox.Presentation.SlideSizeType.Custom || c == GemBox.Presentation.SlideSizeType.Widescreen)
            {
                a.thm<string>(StringTable.aowo(1961872775), ValueFormatter.llg(b.Width));
                a.thm<string>(StringTable.aowo(1961872780), ValueFormatter.llg(b.Height)); return;
            }
            long e, f;
            // e and f come only from the size type and the orientation; b.Width and b.Height are
            // not read on this path.
            SizeConverter.atva(b.SizedFor, b.Orientation, out e, out f);
            a.thm<long>(StringTable.aowo(1961872775), e);
            a.thm<long>(StringTable.aowo(1961872780), f);
            a.thm<GemBox.Presentation.SlideSizeType>(StringTable.aowo(1961628212), b.SizedFor);
        }
        private void WriteNotesSize(ContentWriter a)
        {
            // Notes dimensions come from bvug and bvuh and are written as long values whatever the
            // slide size type is.
            GemBox.Presentation.SlideSize b = cbvp.SlideSize;
            using ContentWriter.WriteScope d = a.thj(StringTable.aowo(1961872821), StringTable.aowo(1961629009));
            a.thm<long>(StringTable.aowo(1961872775), (long)b.bvug());
            a.thm<long>(StringTable.aowo(1961872780), (long)b.bvuh());
        }
        private void WriteHeaderFooters(ContentWriter a)
        {
            // A null or empty list writes nothing at all; otherwise one entry is written per item,
            // in list order.
            System.Collections.Generic.IList<HeaderFooterInfo> b = cbvp.bvfo();
            if (b == null || b.Count == 0)
            {
                return;
            }
            using ContentWriter.WriteScope c = a.thj(StringTable.aowo(1961584927), StringTable.aowo(1961629009));
            for (int d = 0; d < b.Count; d++)
            {
                WriteHeaderFooter(a, b[d]);
            }
        }
        /// <summary>
        /// The abli() value is written inside its own inner scope, which closes before the four
        /// references. WriteHeaderFooterReference leaves out each reference whose part is null.
        /// </summary>
        private void WriteHeaderFooter(ContentWriter a, HeaderFooterInfo b)
        {
            using ContentWriter.WriteScope c = a.thj(StringTable.aowo(1961584853), StringTable.aowo(1961629009));
            using (ContentWriter.WriteScope d = a.thj(StringTable.aowo(1961847276), StringTable.aowo(1961629009)))
            {
                ValueFormatter.lko(a, b.abli());
            }
            WriteHeaderFooterReference(a, StringTable.aowo(1961584808), b.ablj());
            WriteHeaderFooterReference(a, StringTable.aowo(1961452209), b.ablk());
            WriteHeaderFooterReference(a, StringTable.aowo(1961452022), b.abll());
            WriteHeaderFooterReference(a, StringTable.aowo(1961584826), b.ablm());
        }
        private void WriteHeaderFooterReference(ContentWriter a, string b, HeaderFooterPart c)
        {
            // A null part writes nothing, not even the scope named b. Otherwise xyk resolves the
            // part, it is linked from this part under ContentTypes.abas, and the returned
            // reference string is written.
            if (c != null)
            {
                using ContentWriter.WriteScope d = a.thj(b, StringTable.aowo(1961629009));
                a.thm<string>(StringTable.aowo(1961876808), StringTable.aowo(1961870936), mab().arzc().amje(ContentTypes.abas.uwe(), ajpg().xyk(c)).aegi());
            }
        }
        private void WriteCustomShows(ContentWriter a)
        {
            // Unlike WriteHeaderFooters, this opens the outer scope even when there are no custom
            // shows.
            GemBox.Presentation.CustomSlideShowCollection b = cbvp.SlideShow.CustomShows;
            using ContentWriter.WriteScope c = a.thj(StringTable.aowo(1961584881), StringTable.aowo(1961629009));
            for (int d = 0; d < b.Count; d++)
            {
                // The loop index becomes the show's numeric id: the first show gets 0, the second
                // 1.
                WriteCustomShow(a, b[d], d);
            }
        }
        private void WriteCustomShow(ContentWriter a, GemBox.Presentation.CustomSlideShow b, int c)
        {
            using ContentWriter.WriteScope d = a.thj(StringTable.aowo(1961584779), StringTable.aowo(1961629009));
            a.thm<string>(StringTable.aowo(1961753241), b.Name);
            a.thm<int>(StringTable.aowo(1961876808), c);
            WriteCustomShowSlides(a, b);
        }
        private void WriteCustomShowSlides(ContentWriter a, GemBox.Presentation.CustomSlideShow b)
        {
            using ContentWriter.WriteScope c = a.thj(StringTable.aowo(1961584794), StringTable.aowo(1961629009));
            foreach (GemBox.Presentation.Slide e in b.Slides) {
                WriteCustomShowSlide(a, e);
            }
        }
        private void WriteCustomShowSlide(ContentWriter a, GemBox.Presentation.Slide b)
        {
            string c;
            // Only slides with a reference in cbvq are listed. A slide that WriteSlideIds did not
            // reach, for example after the Stop action, is skipped without error.
            if (cbvq.TryGetValue(b, out c))
            {
                using ContentWriter.WriteScope d = a.thj(StringTable.aowo(1961834774), StringTable.aowo(1961629009));
                a.thm<string>(StringTable.aowo(1961876808), StringTable.aowo(1961870936), c);
            }
        }
        private void WriteModifyVerifier(ContentWriter a)
        {
            // There are three outcomes. A PasswordHash from buws() is written by adhh and nothing
            // else. Otherwise, if HasPassword is set, fixed values plus buwy(), buwu() and buww()
            // are written. Otherwise nothing is written.
            GemBox.Presentation.ModifyProtection b = cbvp.ModifyProtection;
            PasswordHash c = b.buws() as PasswordHash;
            if (c != null)
            {
                adhh(a, c); return;
            }
            if (b.HasPassword)
            {
                using ContentWriter.WriteScope d = a.thj(StringTable.aowo(1961584906), StringTable.aowo(1961629009));
                a.thm<string>(StringTable.aowo(1961584711), StringTable.aowo(1961584735));
                a.thm<string>(StringTable.aowo(1961584681), StringTable.aowo(1961584647));
                a.thm<string>(StringTable.aowo(1961584658), StringTable.aowo(1961585643));
                a.thm<string>(StringTable.aowo(1961585653), StringTable.aowo(1961877143));
                a.thm<int>(StringTable.aowo(1961386456), GemBox.Presentation.ModifyProtection.buwy());
                a.thm<string>(StringTable.aowo(1961585613), b.buwu());
                a.thm<string>(StringTable.aowo(1961584743), b.buww());
            }
        }
        private void WriteExtensionList(ContentWriter a)
        {
            // No sections means no extension list at all.
            if (cbvp.Sections.Count == 0)
            {
                return;
            }
            using ContentWriter.WriteScope b = a.thj(StringTable.aowo(1961412087), StringTable.aowo(1961629009));
            WriteExtension(a);
        }
        private void WriteExtension(ContentWriter a)
        {
            if (cbvp.Sections.Count == 0)
            {
                return;
            }
            using ContentWriter.WriteScope b = a.thj(StringTable.aowo(1961873402), StringTable.aowo(1961629009));
            a.thm<string>(StringTable.aowo(1961873152), StringTable.aowo(1961585628));
            WriteSectionList(a);
        }
        /// <summary>
        /// Unlike the other scopes in this class, the section scopes pass
        /// StringTable.aowo(1961590059) as their second argument.
        /// </summary>
        private void WriteSectionList(ContentWriter a)
        {
            using ContentWriter.WriteScope b = a.thj(StringTable.aowo(1961584758), StringTable.aowo(1961590059));
            foreach (GemBox.Presentation.Section d in cbvp.Sections) {
                WriteSection(a, d);
            }
        }
        /// <summary>
        /// Each section gets an id built from a fresh Guid.NewGuid() between two fixed strings, so
        /// the id changes on every save. Its slides are listed by SlideId, not by their cbvq
        /// reference, so a slide that WriteSlideIds left out is still listed here.
        /// </summary>
        private static void WriteSection(ContentWriter a, GemBox.Presentation.Section b)
        {
            ContentWriter.WriteScope e = a.thj(StringTable.aowo(1961743509), StringTable.aowo(1961590059));
            try
            {
                a.thm<string>(StringTable.aowo(1961753241), b.Name);
                // Guid.ToString() with no format argument gives the 36-character hyphenated form.
                a.thm<string>(StringTable.aowo(1961876808), StringTable.aowo(1961828068) + System.Guid.NewGuid().ToString() + StringTable.aowo(1961663677));
                {
                    ContentWriter.WriteScope g = a.thj(StringTable.aowo(1961872737), StringTable.aowo(1961590059));
                    try
                    {
                        foreach (GemBox.Presentation.Slide d in b.Slides)
                        {
                            using ContentWriter.WriteScope h = a.thj(StringTable.aowo(1961872752), StringTable.aowo(1961590059));
                            a.thm<long>(StringTable.aowo(1961876808), d.SlideId);
                        }
                    }
                    finally
                    {
                        // Disposal closes the inner scope g first and the outer scope e last,
                        // matching nested using blocks.
                        g.Dispose();
                    }
                }
            }
            finally
            {
                e.Dispose();
            }
        }
    }
