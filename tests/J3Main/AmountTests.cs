// Amounts of a slip line (DbObject/FnPrice): supply, VAT and total from an amount by the customer's
// and the product's tax type; price, supply and VAT from a line total; and the box/bowl/piece split
// of a quantity (GMod.CalculateQtyToBox). Options as for an empty options table: VAT 10%, supply
// truncated, price with no decimals.
using J3Main;
using J3Main.DbObject;
using Xunit;

namespace Tests.J3MainTests
{
	public class AmountTests
	{
		public AmountTests() { J3App.Open(); }

		[Theory]
		[InlineData(TaxType.NORMAL_TAX, TaxCalculateType.NO_TAX, 10001, 0, false, 10001, 0)]      // 별도: no VAT
		[InlineData(TaxType.NORMAL_TAX, TaxCalculateType.INCLUDE, 10001, 0, false, 9091, 910)]    // 포함: split, supply truncated
		[InlineData(TaxType.NORMAL_TAX, TaxCalculateType.INCLUDE, 10009, 0, true, 9090, 910)]     // 포함 with 매출1원절사: 10000 split
		[InlineData(TaxType.NORMAL_TAX, TaxCalculateType.ADD_TAX, 10001, 0, false, 10001, 1000)]  // 추가: VAT on top
		[InlineData(TaxType.NORMAL_TAX, TaxCalculateType.ADD_TAX, 10001, 1001, false, 9090, 910)] // 추가 with DC: taken off the sum, split again
		[InlineData(TaxType.FREE_TAX, TaxCalculateType.ADD_TAX, 10001, 1, false, 10000, 0)]       // tax-free product: no VAT whatever the customer
		public void SplitsALineAmountIntoSupplyAndVat(TaxType product, TaxCalculateType customer, double amount, double dc, bool cutOneWon, double supl, double vat)
		{
			Assert.True(GVar.ConfigDB.SetValue("매출1원절사", cutOneWon.ToString()));

			FnPrice.GetAmtVatTot(amount, product, customer, out double s, out double v, out double t, dc, BizMode.SALE);

			Assert.Equal(supl, s);
			Assert.Equal(vat, v);
			Assert.Equal(supl + vat, t);
		}

		[Theory]
		[InlineData(TaxType.NORMAL_TAX, TaxCalculateType.ADD_TAX, 11000, 10, 1000, 10000, 1000)]  // price before VAT
		[InlineData(TaxType.NORMAL_TAX, TaxCalculateType.INCLUDE, 10001, 3, 3334, 9091, 910)]
		[InlineData(TaxType.ZERO_TAX, TaxCalculateType.INCLUDE, 11000, 10, 1100, 11000, 0)]
		[InlineData(TaxType.NORMAL_TAX, TaxCalculateType.INCLUDE, 11000, 0, 0, 0, 0)]             // no quantity: nothing
		public void SplitsALineTotalIntoPriceSupplyAndVat(TaxType product, TaxCalculateType customer, double total, double qty, double price, double supl, double vat)
		{
			FnPrice.GetPriceAmtVatByTotal(total, qty, product, customer, out double p, out double s, out double v);

			Assert.Equal(new[] { price, supl, vat }, new[] { p, s, v });
		}

		[Theory]
		[InlineData(27, 12, 5, 2, 0, 3)]
		[InlineData(29.5, 12, 5, 2, 1, 0.5)]   // the fraction stays with the pieces
		[InlineData(17, 0, 5, 0, 3, 2)]        // no box size: bowls and pieces
		[InlineData(27, 12, 0, 2, 0, 3)]       // no bowl size: boxes and pieces
		[InlineData(25.5, 0, 0, 0, 0, 25.5)]
		public void SplitsAQuantityIntoBoxesBowlsAndPieces(double total, int boxPack, int bowlPack, double box, double bowl, double piece)
		{
			GMod.CalculateQtyToBox(total, boxPack, bowlPack, out double b, out double w, out double p);

			Assert.Equal(new[] { box, bowl, piece }, new[] { b, w, p });
		}
	}
}
