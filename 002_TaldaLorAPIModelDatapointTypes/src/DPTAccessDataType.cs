/*
 * Holds one access-data value: six decimal digits D1 to D6, four enum flags and an Index. The
 * constructor sets every field to zero. ToString lists all eleven fields as name=value pairs,
 * which StructuredDPT.SetValue writes to its warning log when validation fails.
 */
using System;


namespace TaldaLor.API.Model.DatapointTypes {
	public class DPTAccessDataType {
		public int D1 { get; set; }
		public int D2 { get; set; }
		public int D3 { get; set; }
		public int D4 { get; set; }
		public int D5 { get; set; }
		public int D6 { get; set; }
		public DetectionError DetectionError { get; set; }
		public Permission Permission { get; set; }
		public ReadDirection ReadDirection { get; set; }
		public Encryption Encryption { get; set; }
		public int Index { get; set; }

		public DPTAccessDataType() {
			D1 = 0;
			D2 = 0;
			D3 = 0;
			D4 = 0;
			D5 = 0;
			D6 = 0;
			DetectionError = (DetectionError)0;
			Permission = (Permission)0;
			ReadDirection = (ReadDirection)0;
			Encryption = (Encryption)0;
			Index = 0;
		}

		public override String ToString() {
			return String.Format("D1={0},D2={1},D3={2},D4={3},D5={4},D6={5},DetectionError={6},Permission={7},ReadDirection={8},Encryption={9},Index={10}", D1,  D2,  D3,  D4,  D5,  D6,  this.DetectionError,  this.Permission,  this.ReadDirection,  this.Encryption,  Index);
		}
	}
}
