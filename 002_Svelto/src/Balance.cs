    /// <summary>
    /// A pair of unsigned currency amounts, soft and hard, set together by the constructor.
    /// </summary>
    public struct Balance
    {
        public Balance(uint soft, uint hard)
        {
            softCurrency = soft;
            hardCurrency = hard;
        }
        public uint softCurrency;
        public uint hardCurrency;
    }
