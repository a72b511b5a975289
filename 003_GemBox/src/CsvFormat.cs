    /// <summary>
    /// Mutable holder for five characters, which the constructor sets in order and which each have
    /// their own getter and setter pair. No checks are applied, so any char value, including
    /// duplicates among the five, is stored as given. No member derives one character from another,
    /// so changing one leaves the rest untouched.
    /// </summary>
    internal class CsvFormat
    {
        private char firstChar;
        private char secondChar;
        private char thirdChar;
        private char fourthChar;
        private char fifthChar;

        public CsvFormat(char first, char second, char third, char fourth, char fifth)
        {
            SetFirstChar(first);
            SetSecondChar(second);
            SetThirdChar(third);
            SetFourthChar(fourth);
            SetFifthChar(fifth);
        }

        public char GetFirstChar()
        {
            return firstChar;
        }

        public void SetFirstChar(char value)
        {
            firstChar = value;
        }

        public char GetSecondChar()
        {
            return secondChar;
        }

        public void SetSecondChar(char value)
        {
            secondChar = value;
        }

        public char GetThirdChar()
        {
            return thirdChar;
        }

        public void SetThirdChar(char value)
        {
            thirdChar = value;
        }

        public char GetFourthChar()
        {
            return fourthChar;
        }

        public void SetFourthChar(char value)
        {
            fourthChar = value;
        }

        public char GetFifthChar()
        {
            return fifthChar;
        }

        public void SetFifthChar(char value)
        {
            fifthChar = value;
        }
    }
