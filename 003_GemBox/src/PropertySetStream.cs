using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using External.NPOI.HPSF;

/// <summary>
/// Writable section that keeps properties in an ArrayList and serializes them on demand. Any
/// mutation sets dirty, so the cached Bytes and size are rebuilt on the next Size or Write.
/// </summary>
internal sealed class PropertySetStream : Section {
   #region Private HPSF data members.

   ArrayList propertyList;
   byte[] Bytes;
   bool dirty = true;

   #endregion


   /// <summary>
   /// Creates a new section and initializes it with
   /// the default values.
   /// </summary>
   public PropertySetStream() {
      dirty = true;
      this.formatId = null;
      sectionOffset = -1;
      this.propertyList = new ArrayList();
   }

   /// <summary>
   /// Instantiates a section and initializes its
   /// fields from an existing {@link Section}.
   /// </summary>
   /// <param name="s">The {@link Section} to read the fields from.
   /// </param>
   public PropertySetStream(Section s): base() {
      // Each property is wrapped in a RecordWriter because Write casts every list entry to
      // RecordWriter. Plain TaggedValue entries would fail that cast.
      SetStore(s.GetFormatId());
      TaggedValue[] ps1 = s.GetProperties();
      RecordWriter[] ps = new RecordWriter[ps1.Length];
      for (var i = 0; i < ps1.Length; i++)
         ps[i] = new RecordWriter(ps1[i]);
      SetProperties(ps);
      // SetDictionary runs after SetProperties. A non-null dictionary therefore replaces property
      // 0 and adds codepage 1200 if the source had no property 1.
      SetDictionary(s.GetDictionary());
   }   
   /// <summary>
   /// Sets the section's format ID.
   /// </summary>
   /// <param name="formatId">The section's format ID.</param>
   public void SetStore(ByteStorage formatId) {
      this.formatId = formatId;
   }
   /// <summary>
   /// Sets the section's format ID.
   /// </summary>
   /// <param name="formatID">The section's format ID bytes.</param>
   public void SetData(byte[] formatID) {
      // Reuses the existing format ID when there is one and loads the new bytes into it. A new
      // ByteStorage is created only when none is set.
      ByteStorage fmtID = GetFormatId();
      if(fmtID == null) {
         fmtID = new ByteStorage();
         SetStore(fmtID);
      }
      fmtID.Load(formatID);
   }
   /// <summary>
   /// Sets the section's properties. The given properties are copied
   /// into the section's property list.
   /// </summary>
   /// <param name="properties">The section's properties which are to be set.</param>
   public void SetProperties(TaggedValue[] properties) {
      // The properties array and the list are separate copies. Later additions go only to the list
      // until RefreshProperties copies them back.
      this.properties = properties;
      propertyList = new ArrayList();
      for (int i = 0; i < properties.Length; i++)
         propertyList.Add(properties[i]);
      dirty = true;
   }
   /// <summary>
   /// Sets the value of a string property.
   /// </summary>
   /// <param name="id">The ID of the property to set.</param>
   /// <param name="value">The string property's value.</param>
   public void AddString(int id, String value) {
      this.AddTyped(id, Variant.VT_LPWSTR, (object)value);
      dirty = true;
   }

   /// <summary>
   /// Sets the value of a {@link int} property.</summary>
   /// <param name="id">The ID of the property to set.</param>
   /// <param name="value">The value to set the property to.</param>
   public void AddInt(int id, int value) {
      this.AddTyped(id, Variant.VT_I4, (object)value);
      dirty = true;
   }

   /// <summary>
   /// Sets the value of a {@link long} property.</summary>
   /// <param name="id">The ID of the property to set.</param>
   /// <param name="value">The value to set the property to.</param>
   public void AddLong(int id, long value) {
      this.AddTyped(id, Variant.VT_I8, (object)value);
      dirty = true;
   }

   /// <summary>
   /// Sets the value of a {@link bool} property.</summary>
   /// <param name="id">The ID of the property to set.</param>
   /// <param name="value">The value to set the property to.</param>
   public void AddBool(int id, bool value) {
      this.AddTyped(id, Variant.VT_BOOL, (object)value);
      dirty = true;
   }

   /// <summary>
   /// Sets a property.
   /// </summary>
   /// <param name="id">The property ID of the property to set.</param>
   /// <param name="variantType">The property's variant type.</param>
   /// <param name="value">The property's value.</param>
   public void AddTyped(int id, long variantType, Object value) {
      RecordWriter p = new RecordWriter();
      p.SetId(id);
      p.SetErrorCode(variantType);
      p.SetPayload(value);
      this.AddProperty(p);
      dirty = true;
   }
   /// <summary>
   /// Adds a property to the list and marks the list as dirty.
   /// </summary>
   /// <param name="property">The property to set.</param>
   public void AddProperty(TaggedValue property) {
      // Any property with the same ID is removed first, so IDs stay unique within the list. Adding
      // a second value for an ID replaces the first.
      long id = property.GetId();
      this.RemoveProperty(id);
      propertyList.Add(property);
      dirty = true;
   }

   /// <summary>
   /// Removes a property from the section.
   /// </summary>
   /// <param name="id">The property ID of the property to be removed.</param>
   public void RemoveProperty(long id) {
      // Only the first match is removed. That is enough because AddProperty keeps IDs unique.
      var i = propertyList.GetEnumerator();
      while (i.MoveNext()) {
         if (((TaggedValue)i.Current).GetId() == id) {
            // The loop breaks right after Remove, because continuing the enumeration after a
            // modification would throw.
            propertyList.Remove(i.Current);
            break;
         }
      }
      dirty = true;
   }

   /// <summary>
   /// <para>Sets a property as a boolean property: internally a property
   /// ID is combined with the constant <tt>VT_BOOL</tt> as property
   /// type.</para>
   ///<para>Sets the value of a boolean property.
   /// </para></summary>
   /// <param name="id">The property's ID.</param>
   /// <param name="value">The property's value.</param>
   protected void AddFlag(int id, bool value) {
      this.AddTyped(id, (long)Variant.VT_BOOL, (object)value);
   }

      ///<summary>
      /// Returns the section size. The size is recalculated
      /// when the section has changed.
      /// </summary> 
   public override int Size {
      get {
         // Write checks dirty before it is cleared here, so CalculateSize always performs a full
         // rewrite. That rewrite fills Bytes for later clean writes.
         if(dirty) {
            try {
               size = CalculateSize();
               dirty = false;
            } catch(Exception ex) {
               throw;
            }
         }
         return size;
      }
   }
   ///<summary>
   /// Calculates the section's size as it would be written by a 
   /// {@link #write} call and returns it.
   /// </summary>

   private int CalculateSize() {
      var o = new MemoryStream();
      try {
         Write(o);
         // The cached bytes are what a later Write emits while the section is still clean.
         Bytes = StreamCodec2.Copy(o.ToArray());
         return Bytes.Length;
      } finally {
         o.Dispose();
      }
   }

   /// <summary>
   /// Writes the section to an output stream.
   /// </summary>
   /// <param name="o">The stream the section is written to.</param>   
   /// <returns>The number of bytes effectively written. This should
   /// equal the value returned by {@link #Size}.
   /// </returns>
   public int Write(Stream o) {
      // A clean section with cached bytes replays them unchanged. Any Add or Remove call forces
      // the full rewrite below.
      if(!dirty) {
         if(Bytes != null) {
            o.Write(Bytes,0,Bytes.Length);
            return Bytes.Length;
         }
      }
      
      int length = 0;
      using (MemoryStream propertyStream = new MemoryStream(), offset = new MemoryStream()) {

         // Property 0 holds the dictionary. When it is present, a codepage (property 1) must exist
         // as an int, and 1200 is added if it is missing.
         int codepage = -1;
         if(GetValue(0L) != null) {
            object codepageObject = GetValue(1L);
            if(codepageObject != null) {
               if(!(codepageObject is int)) {
                  throw new SectionException(StringTable.GetLabel(-535634567));
               }
            } else {
               AddTyped(1,2L, (object)1200);
            }
            codepage = GetCodePage();
         }
         /* The section length and the property count, followed by
          * an ID and an offset for each property. */
         length += 8 + PropertyCount * 2 * 4;
         // Properties are sorted by ID before the ID/offset table is written. A dictionary in
         // property 0 is therefore written before any property that uses the codepage.
         propertyList.Sort(new PropertyComparer());
         for (int i = 0; i < propertyList.Count; i++) {
            RecordWriter p = (RecordWriter)propertyList[i];
            long id = p.GetId();
            StreamWriterHelper.WriteUInt32Checked(offset, (uint)p.GetId());
            // Offsets are relative to the section start. The count starts at 8 plus 8 per
            // property, so with 3 properties the first body starts at 32.
            StreamWriterHelper.WriteUInt32Checked(offset, (uint)length);
            if(id != 0L) {
               length += p.WriteBody(propertyStream, GetCodePage());
            } else {
               // Writing the dictionary needs a known codepage. Property 0 without one is rejected
               // here.
               if(codepage == -1) 
                  throw new SectionException(StringTable.GetLabel(-535634759));
               else 
                  length+= WriteDictionary(propertyStream, this.dictionary, codepage);
            }
         }
         propertyStream.Flush();
         offset.Flush();
         byte[] o1 = offset.ToArray();
         var o2 = propertyStream.ToArray(); 
         /* Write the section's length at the beginning 
          * of the stream. */
         StreamWriterHelper.WriteValue(o, 8 + o1.Length + o2.Length);
         /* Write the property count. */
         StreamWriterHelper.WriteValue(o, PropertyCount);
         o.Write(o1,0, o1.Length);
         o.Write(o2,0,o2.Length);
         return 8 + o1.Length + o2.Length;

      }
         
   }
   private static int WriteDictionary(Stream o, IDictionary dictionary, int codepage)
   {
      int length = StreamWriterHelper.WriteUInt32Checked(o, (uint)dictionary.Count);

      byte[] values;
      long id;
      int i, j;
      System.Collections.IEnumerator iterator_enum = dictionary.Keys.GetEnumerator();
      while(iterator_enum.MoveNext()) {
         id = Convert.ToInt64(iterator_enum.Current, CultureInfo.InvariantCulture);
         // Keys may be boxed long or int, so a lookup under the long key can miss. The lookup is
         // retried with an int key.
         var   value = (string)dictionary[id];
         if(value == null)
            value = ((string) dictionary[(int)id]);
         if(codepage == 1200) {
            // For codepage 1200 the stored length is in characters, including the terminator,
            // rounded up to even. For "abc", 3+1=4 characters are stored.
            int padded = value.Length + 1;
            if (padded % 2 == 1) {
               padded++;
            }
            length += StreamWriterHelper.WriteUInt32Checked(o, (uint)id);
            length += StreamWriterHelper.WriteUInt32Checked(o, (uint)padded);
            values = Encoding.GetEncoding(codepage).GetBytes(value);
            for (i = 0; i < values.Length; i++) {
               o.WriteByte(values[i]);
               length++;
            }
            // After the encoded text, (padded - length) two-byte zero units are written. For "abc"
            // that is 1 unit, which serves as the terminator.
            padded -= value.Length; 
            for(; padded > 0; padded -= 1) {
               o.WriteByte((byte)0);
               o.WriteByte((byte)0);
               length+=2;
            }
         } else {
            length += StreamWriterHelper.WriteUInt32Checked(o, (uint)id);
            // For other codepages the stored length is the character count plus one terminator
            // byte. This matches the byte count only for single-byte encodings.
            length += StreamWriterHelper.WriteUInt32Checked(o, (uint)(value.Length+1));
            try {
               values = Encoding.GetEncoding(codepage).GetBytes(value);
               for (j = 0; j < values.Length; j++) {
                  o.WriteByte(values[j]);
                  length++;
               }
            } catch (Exception ex) {
               throw new SectionException(ex);
            }
            o.WriteByte((byte)0);
            length+=1;
         }
      }
      return length;

   }

   /// <summary>
   /// Returns the number of properties in this section.
   /// </summary>
   ///<returns>The number of properties in this section.</returns>
   public override int PropertyCount {
      get {
         return propertyList.Count;
      }
   }

   public override TaggedValue[] GetProperties()
   {
      RefreshProperties();
      return properties;
   }

   /// <summary>
   /// Copies the property list into the 
   /// properties array.
   /// </summary>
   public void RefreshProperties() {
      // Rebuilds the array from the list so that the base-class lookups see the current
      // properties.
      properties = (TaggedValue[]) (propertyList.ToArray(typeof(TaggedValue)));
   }

   public override object GetValue(long id)
   {
      RefreshProperties();
      return base.GetValue(id);
   }

   public override IDictionary GetDictionary()
   {
      return this.dictionary;
   }

   public override void SetDictionary(IDictionary dictionary) {
      if(dictionary != null) {
         var i = dictionary.Keys.GetEnumerator();
         while(i.MoveNext()) {
            // Only long or int keys are accepted, because WriteDictionary writes each key as a
            // 32-bit ID.
            if(!(i.Current is long) && !(i.Current is int)) {
               throw new SectionException(StringTable.GetLabel(-535634733)+i.Current + StringTable.GetLabel(-535625524)+i.Current.GetType().Name+StringTable.GetLabel(-535634919));
            }
         }
         this.dictionary=dictionary;
         // The dictionary is stored as property 0 with type -1. Passing null removes property 0
         // instead.
         AddTyped(0, -1L, (object)dictionary);
         if(GetValue(1L) == null) {
            AddTyped(1, 2L, (object)1200);
         } 
      } else
         RemoveProperty(0L);
   }
   public void AddValue(int id, object value)
   {
      if(value is string)
      {
         AddString(id, (string)value);
      }
      else if(value is long)
      {
         AddLong(id, (long)value);
      }
      else if(value is int)
      {
         AddInt(id, (int)value);
      }
      else if(value is short)
      {
         // A short is widened and stored as a 4-byte integer property.
         AddInt(id, (int)(short)value);
      }
      else if(value is bool)
      {
         AddBool(id, (bool)value);
      }
      else if(value is DateTime)
      {
         AddTyped(id, Variant.VT_FILETIME, value);
      } else
         throw new WorkbookException(StringTable.GetLabel(-535634924) + value.GetType().Name +
                                    StringTable.GetLabel(-535607933));
   }

   public void RemoveAllProperties() {
      // Iterates a snapshot array so that removing entries does not disturb the enumeration.
      foreach (TaggedValue p in GetProperties())
         RemoveProperty(p.GetId());
   }

   public int GetCodePage() {
      return GetSectionCodepage();
   }
   ///<summary>
   /// Sets the codepage used for writing the string properties.
   /// </summary>
   /// <param name="charset">Codepage</param>
   public void SetCodePage(int charset) {
      AddTyped(1, 2L, (object)charset);
   }

   private sealed class PropertyComparer : IComparer
   {
      int IComparer.Compare(object o1, object o2)
      {
         TaggedValue p1 = (TaggedValue)o1;
         TaggedValue p2 = (TaggedValue)o2;
         // Orders by ascending ID. Equal IDs compare as 0.
         if(p1.GetId() < p2.GetId())
            return -1;
         else if(p1.GetId() == p2.GetId())
            return 0;

         return 1;
      }
   }
}
