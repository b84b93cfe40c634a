/*
 * Reads payroll movements from each company's database, works out reduced employer contribution
 * figures for absence periods, merges duplicate CadastroSegSocial rows for a month, and totals
 * stored-rate versus normal-rate contributions for a month. Each public method loops over the
 * given companies and runs a formatted SQL batch per company through GetData, UpdateData or
 * UpdateDataEx. Progress goes to the supplied handler, and an OperationCanceledException is thrown
 * when cancelArgs.Cancel is set. The read methods put each company's error into the avisos text
 * and carry on. The multi-company grouping method collects errors and throws one exception at the
 * end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using DRAROTRO.HumanResources.SS2020.Entities;

namespace DRAROTRO.HumanResources.SS2020.Engines
{
    public abstract partial class EngineBase
    {
        /// <summary>
        /// Builds one line per movement of the month whose employee has a FuncComplementosBaixa
        /// absence in parameters.Ausencias overlapping the movement's period, then computes the
        /// reduced charge. Format slots: {0} year, {1} month, {2} 1 when AgruparSubsidios else 0,
        /// {3} the quoted absence list. When MostrarApenasComValorSujeito is true, rows with a zero
        /// subject value are dropped. A failure in one company becomes a warning in avisos and the
        /// loop continues; cancellation is rethrown.
        /// </summary>
        public virtual List<LinhaProcIsentarIncExtra> GetLinhasIsentarIncExtra(GetLinhasIsentarIncExtraParameters parameters, out string avisos, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs)
        {
            var result = new List<LinhaProcIsentarIncExtra>();

            // Inicio and Fim clip the absence to the period by taking the later start and the
            // earlier end. SSTX keeps, per SegSocial, the rate row with the latest DataAplicacao
            // on or before the month's first day, built as an eight-digit yyyyMMdd text for style
            // 112. FL sums discounts dated before this month and FL2 those in this month.
            // FaltasOutrosMeses is FL plus FL2's sub-cent remainder, e.g. FL 10, FL2 5.437 gives
            // 10 + 5.437 - 5.44 = 9.997, rounded to 10.00. It is 0 when deferred calculation is
            // active.
            string query = @"
DECLARE @Ano INT
DECLARE @Mes INT
DECLARE @SubMag INT
DECLARE @MostraValorZero BIT
SET @Ano = {0}; SET @Mes = {1}; SET @SubMag = {2};

SELECT	M.Funcionario, F.Nome
	, Inicio = CASE WHEN PD.DataInicio > FCB.DataInicial THEN PD.DataInicio ELSE FCB.DataInicial END
	, Fim = CASE WHEN PD.DataFim > FCB.DataFinal THEN FCB.DataFinal ELSE PD.DataFim END
	, M.NumProc, M.IdLinha, M.CodMov
	, M.SegSocial, PercentagemEmpresa = SSTX.PercEmpresa
	, PercentagemFuncionario = SSTX.PercFuncionario
	, M.Valor, M.ValorSujeitoSegSocial, M.ValorSegSocialEntPatronal
	, M.TipoVenc, Natureza = CASE WHEN @SubMag = 0 THEN R.MagneticoSegSocialVencimento ELSE CASE M.TipoVenc WHEN 2 THEN 'F' WHEN 3 THEN 'N' ELSE R.MagneticoSegSocialVencimento END END
	, R.LinhaIndividual, M.Origem
	, M.Ano, M.MesFiscal, M.AnoReferencia, M.MesFiscalReferencia
	, M.CalculoDiferido
    , FaltasOutrosMeses = CASE WHEN M.CalculoDiferidoActivo = 0 THEN ROUND(ISNULL(FL.ValorDescontado, 0) + ISNULL(FL2.ValorDescontado, 0) - ROUND(ISNULL(FL2.ValorDescontado, 0), 2), 2) ELSE 0 END

FROM	MovimentosFuncionarios M
        INNER JOIN Funcionarios F ON M.Funcionario = F.Codigo
		INNER JOIN PeriodoDetalhado PD ON M.Periodo = PD.Periodo AND M.AnoReferencia = PD.Ano AND M.MesFiscalReferencia = PD.MesFiscal AND PD.NumPeriodo = M.PeriodoReferencia  
		INNER JOIN FuncComplementosBaixa FCB ON M.Funcionario = FCB.Funcionario AND NOT(FCB.DataFinal < PD.DataInicio OR FCB.DataInicial > PD.DataFim) AND FCB.Ausencia IN  ('{3}')
		INNER JOIN (SELECT Remuneracao, MagneticoSegSocialVencimento, TipoTabela = 1, LinhaIndividual
					  FROM Remuneracoes R 
					UNION ALL 
					SELECT HorasExtra, MagneticoSegSocialVencimento, TipoTabela = 2, LinhaIndividual = 0
					FROM HorasExtras R
					) R ON R.Remuneracao = M.CodMov AND M.TipoTabela = R.TipoTabela
		INNER JOIN
            (
			    SELECT SegSocial, PercEmpresa, PercFuncionario, ROWNO = ROW_NUMBER() OVER (PARTITION BY SegSocial ORDER BY DataAplicacao DESC)
			    FROM SegSocialDescontos 
			    WHERE DataAplicacao <= CONVERT(DATETIME, CAST(@Ano * 10000 + @Mes * 100 + 1 AS NVARCHAR(8)), 112)
			) SSTX ON SSTX.ROWNO = 1 AND M.SegSocial = SSTX.SegSocial
		LEFT JOIN (
				SELECT Funcionario, NumProc, IdLinhaProc, CodMov, ValorDescontado = SUM(ValorDescontado)
				FROM   ValoresDescontadosFaltas VDF
					   CROSS JOIN ParametrosRHP P
					   INNER JOIN RemuneracoesDescontos RD ON VDF.CodMov = RD.Remuneracao AND RD.Desconto = P.CodSegSocial
				WHERE  YEAR(Data) * 100 + MONTH(Data) < @Ano * 100 + @Mes
				GROUP BY Funcionario, NumProc, IdLinhaProc, CodMov
				) FL ON M.NumProc = FL.NumProc AND M.IdLinha = FL.IdLinhaProc AND M.CodMov = FL.CodMov AND M.Funcionario = FL.Funcionario
		LEFT JOIN (
				SELECT Funcionario, NumProc, IdLinhaProc, CodMov, ValorDescontado = SUM(ValorDescontado)
				FROM   ValoresDescontadosFaltas VDF
					   CROSS JOIN ParametrosRHP P
					   INNER JOIN RemuneracoesDescontos RD ON VDF.CodMov = RD.Remuneracao AND RD.Desconto = P.CodSegSocial
				WHERE  YEAR(Data) * 100 + MONTH(Data) = @Ano * 100 + @Mes
				GROUP BY Funcionario, NumProc, IdLinhaProc, CodMov
				) FL2 ON M.NumProc = FL2.NumProc AND M.IdLinha = FL2.IdLinhaProc AND M.CodMov = FL2.CodMov AND M.Funcionario = FL2.Funcionario

WHERE M.Ano = @Ano AND M.MesFiscal = @Mes";

            // Se em PPA existem movimentos já processados de outros meses que foram no entretanto alvo de reprocessamento, é necessário incluir esses movimentos neste resultado.
            if (parameters.PPAAcertos)
            {
                // Adds reversal lines for absence discounts dated in earlier months against this
                // month's movements. IdLinha is -1 and Valor is the negated rounded discount. The
                // subject and employer values are scaled by ValorSujeitoSegSocial/Valor, using a
                // divisor of 1 when Valor is 0. E.g. discount 50, Valor 1000, subject 800 gives
                // ValorSujeitoSegSocial -40, and with PercEmpresa 23.75 the employer value is
                // -9.50. Columns are positional, so FL.Ano and FL.Mes fill AnoReferencia and
                // MesFiscalReferencia. PD here spans all periods of that month.
                query += @"
UNION ALL

SELECT	M.Funcionario, F.Nome
	, Inicio = CASE WHEN PD.DataInicio > FCB.DataInicial THEN PD.DataInicio ELSE FCB.DataInicial END
	, Fim = CASE WHEN PD.DataFim > FCB.DataFinal THEN FCB.DataFinal ELSE PD.DataFim END
	, M.NumProc, -1 -- M.IdLinha
	, M.CodMov
	, M.SegSocial, PercentagemEmpresa = SSTX.PercEmpresa
	, PercentagemFuncionario = SSTX.PercFuncionario
	, Valor = Round(FL.ValorDescontado, 2) * -1, ValorSujeitoSegSocial = Round(FL.ValorDescontado * M.ValorSujeitoSegSocial / (CASE WHEN M.Valor <> 0 THEN M.Valor ELSE 1 END), 2) * -1
    , ValorSegSocialEntPatronal = Round(FL.ValorDescontado * M.ValorSujeitoSegSocial / (CASE WHEN M.Valor <> 0 THEN M.Valor ELSE 1 END) * -1 * SSTX.PercEmpresa / 100, 2)
	, M.TipoVenc, Natureza = CASE WHEN @SubMag = 0 THEN R.MagneticoSegSocialVencimento ELSE CASE M.TipoVenc WHEN 2 THEN 'F' WHEN 3 THEN 'N' ELSE R.MagneticoSegSocialVencimento END END
	, R.LinhaIndividual, M.Origem
	, M.Ano, M.MesFiscal, Fl.Ano, Fl.Mes
	, M.CalculoDiferido, FaltasOutrosMeses = 0

FROM	MovimentosFuncionarios M
		INNER JOIN (
				SELECT Funcionario, NumProc, IdLinhaProc, YEAR(Data) Ano, MONTH(Data) Mes, CodMov, ValorDescontado = SUM(ValorDescontado)
				FROM   ValoresDescontadosFaltas VDF
					   CROSS JOIN ParametrosRHP P
					   INNER JOIN RemuneracoesDescontos RD ON VDF.CodMov = RD.Remuneracao AND RD.Desconto = P.CodSegSocial
				GROUP BY Funcionario, NumProc, IdLinhaProc, CodMov, YEAR(Data), MONTH(Data)
				) FL ON M.NumProc = FL.NumProc AND M.IdLinha = FL.IdLinhaProc AND M.CodMov = FL.CodMov AND M.Funcionario = FL.Funcionario
        INNER JOIN Funcionarios F ON M.Funcionario = F.Codigo
		INNER JOIN (SELECT Periodo, Ano, MesFiscal,  DataInicio = MIN(DataInicio), DataFim = MAX(DataFim), DiasProcessamentoFixo30 = SUM(DiasProcessamentoFixo30)
					FROM PeriodoDetalhado
					GROUP BY Periodo, Ano, MesFiscal
					) PD ON M.Periodo = PD.Periodo AND FL.Ano = PD.Ano AND FL.Mes = PD.MesFiscal
		INNER JOIN FuncComplementosBaixa FCB ON M.Funcionario = FCB.Funcionario AND NOT(FCB.DataFinal < PD.DataInicio OR FCB.DataInicial > PD.DataFim) AND FCB.Ausencia IN  ('{3}')
		INNER JOIN Remuneracoes R ON R.Remuneracao = M.CodMov
		INNER JOIN
            (
			    SELECT SegSocial, PercEmpresa, PercFuncionario, ROWNO = ROW_NUMBER() OVER (PARTITION BY SegSocial ORDER BY DataAplicacao DESC)
			    FROM SegSocialDescontos 
			    WHERE DataAplicacao <= CONVERT(DATETIME, CAST(@Ano * 10000 + @Mes * 100 + 1 AS NVARCHAR(8)), 112)
			) SSTX ON SSTX.ROWNO = 1 AND M.SegSocial = SSTX.SegSocial

WHERE M.CalculoDiferidoActivo = 0 AND M.Ano = @Ano AND M.MesFiscal = @Mes AND FL.Ano * 100 + FL.Mes < @Ano * 100 + @Mes ";
            }
                       
            // In the PPAAcertos case this ORDER BY sorts the whole UNION ALL, so reversal lines
            // sit among the same employee's normal lines.
            query += " ORDER BY Funcionario ";


            var countCompanies = parameters.Companies.Count();
            var iCompany = 0;

            // Each company gets an equal band of the 0–100 progress range, e.g. 4 companies gives
            // 25 each.
            var refPercentagemAtual = (decimal)100 / countCompanies;

            var sbAvisos = new StringBuilder();

            foreach (var company in parameters.Companies)
            {
                try
                {

                    // Null absence codes become empty and single quotes are doubled. The codes are
                    // then joined with ',' so that, inside the IN ('{3}') slot, they form a list
                    // of separate quoted literals.
                    var dataTable = this.GetData(company.Codigo, String.Format(query, parameters.Ano, parameters.Mes, parameters.AgruparSubsidios ? 1 : 0, string.Join("','", parameters.Ausencias.Select(x => (x ?? "").Replace("'", "''")))));
                    var rowsCount = dataTable.Rows.Count;
                    int row = 0;
                    foreach (DataRow r in dataTable.Rows)
                    {
                        var l = new LinhaProcIsentarIncExtra()
                        {
                            Empresa = company.Codigo,
                            Funcionario = (string)r["Funcionario"],
                            Remuneracao = (string)r["CodMov"],
                            Nome = (string)r["Nome"],
                            DataInicial = (DateTime)r["Inicio"],
                            DataFinal = (DateTime)r["Fim"],
                            Valor = Convert.ToDecimal(r["Valor"]),
                            ValorSujeito = Convert.ToDecimal(r["ValorSujeitoSegSocial"]),
                            PercEncargoAtual = System.Math.Round(Convert.ToDecimal(r["PercentagemEmpresa"]), 3),
                            ValorEncargoAtual = Convert.ToDecimal(r["ValorSegSocialEntPatronal"]),
                            NumProc = (int)r["NumProc"],
                            IdLinha = Convert.ToInt32(r["IdLinha"]),
                            Natureza = Convert.ToString(r["Natureza"]),
                            AnoRef = Convert.ToInt32(r["AnoReferencia"]),
                            MesRef = Convert.ToInt32(r["MesFiscalReferencia"]),
                            TipoVencimento = (short)r["TipoVenc"],
                        };
                        // FaltasOutrosMeses is only read when PPAAcertos is set; otherwise
                        // ValorFaltasOutrosMeses is not assigned here.
                        if (parameters.PPAAcertos)
                        {
                            l.ValorFaltasOutrosMeses = Convert.ToDouble(r["FaltasOutrosMeses"]);
                        }

                        if (parameters.MostrarApenasComValorSujeito == false || l.ValorSujeito != 0)
                        {
                            // Duracao is the day count of the clipped absence as returned by
                            // DaDuracaoPeriodo30. Fracao divides it by a 30-day month, splitting
                            // the subject value into a part charged at the reduced rate and a part
                            // charged at the current rate.
                            l.Duracao = l.DataInicial.Date.DaDuracaoPeriodo30(l.DataFinal.Date);
                            l.Fracao = l.Duracao / 30.0M;
                            // Example: ValorSujeito 1000, Duracao 15 gives Fracao 0.5 and
                            // ValorSujeitoReducao 500. PercEncargoAtual 23.75 with Percentagem 20
                            // gives PercEncargoReduz 19.0 and ValorEncargoReduz 95.00.
                            // ValorEncargoNormal is 500 * 23.75 / 100 = 118.75, so
                            // NovoEncargoTotal is 213.75. Each step passes through double for
                            // Arredonda and back to decimal.
                            l.ValorSujeitoReducao = (decimal)((Double)(l.ValorSujeito * l.Fracao)).Arredonda(2);
                            l.PercEncargoReduz = (decimal)((Double)(l.PercEncargoAtual - (l.PercEncargoAtual * parameters.Percentagem / 100))).Arredonda(1);
                            l.ValorEncargoReduz = (decimal)((Double)(l.ValorSujeitoReducao * l.PercEncargoReduz / 100M)).Arredonda(2);
                            l.ValorEncargoNormal = (decimal)((Double)((l.ValorSujeito - l.ValorSujeitoReducao) * l.PercEncargoAtual / 100M)).Arredonda(2);
                            l.NovoEncargoTotal = l.ValorEncargoNormal + l.ValorEncargoReduz;

                            int origem = Convert.ToInt32(r["Origem"]);
                            // Only lines with Natureza P whose reference month is before the
                            // processed month are relabelled, and only when Origem is 1 or 2.
                            // Movements referring to the current month keep P.
                            if ((l.Natureza == "P") && (new DateTime(l.AnoRef, l.MesRef,1) < new DateTime(parameters.Ano, parameters.Mes, 1)))
                            {
                                if ((origem == 2) || (origem == 1))
                                {
                                    l.Natureza = "6"; //Alteração Posterior
                                }
                            }

                            // Lines start selected only when there is a subject value. Zero-value
                            // lines can still reach the list when MostrarApenasComValorSujeito is
                            // false.
                            l.Selected = l.ValorSujeito != 0;

                            result.Add(l);
                        }

                        row++;
                        if (progress != null)
                        {
                            // Progress is the company's band start plus its share of rows done.
                            // E.g. 4 companies, iCompany 1, 200 rows, row 50 gives 25 + 0.125 * 50
                            // = 31.25, reported as 31. Rows filtered out above still advance it.
                            progress(this, new ProgressChangedEventArgs((int)(refPercentagemAtual * iCompany + (refPercentagemAtual / rowsCount) * row), company.Codigo));
                        }
                        if (cancelArgs != null && cancelArgs.Cancel)
                        {
                            // Cancellation is checked after every row. The catch below rethrows
                            // it, so it stops all companies instead of becoming a warning.
                            throw new OperationCanceledException();
                        }
                    }

                }
                catch (OperationCanceledException) { throw; }
                catch (Exception ex)
                {
                    // Any other failure for this company, including a cast on an unexpected column
                    // type, becomes one warning line. Lines already added for this company stay in
                    // the result.
                    sbAvisos.AppendLine(string.Format("Ocorreu um erro ao ler os dados para a empresa {0}: {1}.", company.Codigo, ex.Message));
                }
                // iCompany advances after a failure too, so later companies report within their
                // own progress band.
                iCompany++;
            }
            avisos = sbAvisos.ToString();
            return result;
        }

        /// <summary>
        /// Agrupa movimentos no dri para todas as empresas
        /// </summary>
        /// <param name="companies">Lista das empresas em que se pretende efetuar o agrupamento</param>
        /// <param name="ano">O ano em que pretende efetuar o agrupamento</param>
        /// <param name="mes">O mês no qual pretende efetuar o agrupamento</param>
        /// <param name="all">Identifica se pretende que todos os movimentos de todos os funcionários sejam agrupados</param>
        /// <param name="progress">Progresso</param>
        /// <param name="cancelArgs">Cancelamento</param>
        /// <param name="funcionario">Funcionário a agrupar (Caso a variável all esteja a falso)</param>
        public void AgrupaMovimentosDri(List<Company> companies, int ano, int mes, bool all, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs, string funcionario = null)
        {
            // Error messages from each company are gathered here and raised together after the
            // loop.
            var error = new StringBuilder();
            var nErrors = 0;

            // Integer division: with 3 companies each step is 33, so the last report is 99.
            var percentagem = 100 / companies.Count;
            var percentagemAtual = 0.0;

            foreach (var company in companies)
            {

                try
                {
                    // Each company is grouped independently; a failure here does not stop the
                    // remaining companies.
                    AgrupaMovimentosDri(company, ano, mes, all, funcionario);
                }
                catch (Exception ex)
                {
                    error.AppendLine(string.Format("{0} - Erro ao efetuar agrupamento: {1}.", company.Codigo, ex.Message));
                    nErrors++;
                }

                percentagemAtual += percentagem;
                if (progress != null)
                {
                    progress(this, new ProgressChangedEventArgs((int)percentagemAtual, company.Codigo));
                }
                // Cancellation is checked only after a company's grouping has finished. It throws
                // before any gathered error messages are raised.
                if (cancelArgs != null && cancelArgs.Cancel)
                {
                    throw new OperationCanceledException();
                }
            }

            if (nErrors > 0)
            {
                // A single exception carries one message line per failed company, thrown after all
                // companies were attempted.
                throw new Exception(error.ToString());
            }
        }

        /// <summary>
        /// Agrupa movimentos no dri para uma determinada empresa
        /// </summary>
        /// <param name="company">Empresa onde se pretende efetuar o agrupamento</param>
        /// <param name="ano">O ano em que pretende efetuar o agrupamento</param>
        /// <param name="mes">O mês no qual pretende efetuar o agrupamento</param>
        /// <param name="all">Identifica se pretende que todos os movimentos de todos os funcionários sejam agrupados</param>
        /// <param name="funcionario">Funcionário a agrupar (Caso a variável all esteja a falso)</param>
        public virtual void AgrupaMovimentosDri(Company company, int ano, int mes, bool all, string funcionario = null)
        {
            // Grouping a single employee needs a code. This check keeps the Funcionario filters
            // below from being built on a null value.
            if (!all && string.IsNullOrWhiteSpace(funcionario))
            {
                throw new InvalidOperationException("Para agrupar movimentos de um funcionário é necessário indicar o código do funcionário.");
            }

            // ValorContribFuncionario is first recomputed from ValorRem and TaxaFuncionario for
            // the month, e.g. 1000 at 11 gives 110. The merge below then sums consistent values.
            // MesMapa is matched as a year padded to 4 digits followed by a month padded to 2.
            var query = string.Format(@"UPDATE CadastroSegSocial SET ValorContribFuncionario = ValorRem * TaxaFuncionario / 100 WHERE MesMapa = '{0:0000}{1:00}' ", ano, mes);
            if (!all)
            {
                query += string.Format(@" AND Funcionario = '{0}'", funcionario.Replace("'", "''"));
            }
            // Rows equal in every grouping column are collapsed, and groups of one row are left as
            // they are. The sums go onto the row with the smallest Chave, and Editado is 1 if any
            // row was edited. DiasTrabalho is summed with sign (SinalDias '-' counts negative),
            // stored as its absolute value capped at 30, and its sign is kept in SinalDias.
            // ValorRemTxt is the absolute amount in cents padded to 9 digits, e.g. -12.5 becomes
            // '-000001250'.
            query += @"
UPDATE C SET
	C.ValorRem					= A.ValorRem,
	C.ValorRemTxt				= CASE WHEN A.ValorRem < 0 THEN '-' ELSE '' END + REPLACE(STR(ABS(A.ValorRem) * 100, 9, 0),' ','0'),
	C.ValorContribFuncionario	= A.ValorContribFuncionario,
	C.ValorContribEmpresa		= A.ValorContribEmpresa,
	C.NumDiasIsento				= A.NumDiasIsento,
	C.ValorIsentoSubsAlim		= A.ValorIsentoSubsAlim,
	C.ValorSeguros				= A.ValorSeguros,
	C.DiasTrabalho				= CASE WHEN ABS(A.DiasTrabalho) > 30 THEN 30 ELSE ABS(A.DiasTrabalho) END,
	C.SinalDias					= CASE WHEN A.DiasTrabalho < 0 THEN '-' ELSE '0' END,
	C.SinalRem					= CASE WHEN A.ValorRem < 0 THEN '-' ELSE '0' END,
	C.Editado					= A.Editado 
   ,C.DiasIsencao				= A.DiasIsencao
   ,C.ValorIsentoSubsidio		= A.ValorIsentoSubsidio 

FROM CadastroSegSocial C
	INNER JOIN 
		(SELECT Chave = MIN(Chave)
			, ValorRem = ROUND(SUM(ValorRem),5)
			, ValorContribFuncionario = ROUND(SUM(ValorContribFuncionario),5)
			, ValorContribEmpresa = ROUND(SUM(ValorContribEmpresa),5)
			, NumDiasIsento = SUM(NumDiasIsento)
            , ValorIsentoSubsAlim = ROUND(SUM(ValorIsentoSubsAlim),5)
			, ValorSeguros = ROUND(SUM(ValorSeguros),5)
			, DiasTrabalho = SUM(DiasTrabalho * CASE WHEN SinalDias = '-' THEN -1 ELSE 1 END)
			, Editado = MAX(CASE WHEN Editado = 1 THEN 1 ELSE 0 END)
             , ValorIsentoSubsidio = ROUND(SUM(ValorIsentoSubsidio),5)
			, DiasIsencao = SUM(DiasIsencao)

		FROM CadastroSegSocial
        {0}
		GROUP BY SegSocial, TiposProcessamento, Estabelecimento, NumContribuinteEstab, Funcionario, Nome
		  , DataNascimento, TipoBeneficiario, NumBeneficiario, MesMapa, DataRemuneracao, Natureza, TaxaFuncionario
		  , TaxaEmpresa,  Ano, DescargaCC, CodEstabSS, CodigoTaxaSS, IDApolice, Profissao
		HAVING COUNT(*) > 1
	) AS A ON A.Chave = C.Chave

IF @@ROWCOUNT > 0
DELETE S 
FROM   CadastroSegSocial S 
	   INNER JOIN (
		SELECT ROWNO = ROW_NUMBER() 
			OVER (
				PARTITION BY SegSocial, TiposProcessamento, Estabelecimento, NumContribuinteEstab, Funcionario, Nome
							,DataNascimento, TipoBeneficiario, NumBeneficiario, MesMapa, DataRemuneracao, Natureza, TaxaFuncionario
							,TaxaEmpresa,  Ano, DescargaCC, CodEstabSS, CodigoTaxaSS, IDApolice, Profissao
					ORDER BY SegSocial, TiposProcessamento, Estabelecimento, NumContribuinteEstab, Funcionario, Nome
							,DataNascimento, TipoBeneficiario, NumBeneficiario, MesMapa, DataRemuneracao, Natureza, TaxaFuncionario
							,TaxaEmpresa,  Ano, DescargaCC, CodEstabSS, CodigoTaxaSS, IDApolice, Profissao
							,Chave
				)
		  , Chave
		FROM CadastroSegSocial C
		{0}
		) X ON S.Chave = X.Chave AND X.ROWNO > 1";

            // {0} is used twice: as the plain year for Ano and as the padded year inside MesMapa.
            var whereCondition = string.Format(@"		WHERE Ano = {0} And MesMapa = '{0:0000}{1:00}'", ano, mes);
            if (!all)
            {
                whereCondition += string.Format(@" AND Funcionario = '{0}'", funcionario.Replace("'", "''"));
            }
            // The same filter fills both {0} slots, so the UPDATE's groups and the DELETE's
            // numbering cover the same rows. The DELETE runs only when @@ROWCOUNT from the UPDATE
            // is above zero. It keeps row 1 of each group, ordered by Chave, which is the
            // smallest-Chave row holding the merged totals.
            var queryToExec = string.Format(query, whereCondition);

            // The recompute, merge and delete run together as one batch for the company.
            this.UpdateData(company, queryToExec);

            // Edited Natureza P rows with no working days are relabelled '6'. They may now match
            // other Natureza '6' rows in every grouping column, so a positive result from
            // UpdateDataEx reruns the whole batch. That second run recomputes
            // ValorContribFuncionario again before merging.
            query = string.Format(@"UPDATE CadastroSegSocial SET Natureza = '6' WHERE MesMapa = '{0:0000}{1:00}' AND DiasTrabalho = 0 AND Editado = 1 AND Natureza = 'P' ", ano, mes);
            if (!all)
            {
                query += string.Format(@" AND Funcionario = '{0}'", funcionario.Replace("'", "''"));
            }

            if (this.UpdateDataEx(company, query) > 0)
            {
                this.UpdateData(company, queryToExec);
            }
        }

        /// <summary>
        /// Returns per company the employee contribution and the employer charge at the stored rate
        /// and at the normal rate for the month's CadastroSegSocial rows. TaxaNormal is the latest
        /// SegSocialDescontos rate effective on the first day of DataRemuneracao, or the stored
        /// TaxaEmpresa when there is none. Rows with DataRemuneracao at or below the fixed literal
        /// use their own rate and are never counted in LinhasReduzidas. Example: ValorRem 1000,
        /// rates 11/20/23.75 give Funcionario 110, EncargoReduzido 200, EncargoNormal 237.5,
        /// TotalReduzido 310, TotalNormal 347.5.
        /// </summary>
        public virtual List<LinhaGerarDR> GetLinhasGerarDR(GetLinhasGerarDR parameters, out string avisos, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs)
        {
            String query = @"
SELECT Funcionario = SUM(ValorFuncionario)
	 , EncargoReduzido = SUM(ValorEncargoReduzido)
     , EncargoNormal = SUM(ValorEncargoNormal)
 	 , TotalReduzido = SUM(ValorFuncionario) + SUM(ValorEncargoReduzido)
	 , TotalNormal = SUM(ValorFuncionario) + SUM(ValorEncargoNormal)
	 , TotalRem = SUM(ValorRem)
     , LinhasReduzidas = SUM(CASE WHEN TaxaNormal > TaxaEmpresa THEN Linhas ELSE 0 END)
FROM (
	SELECT ValorFuncionario = TaxaFuncionario / 100 * SUM(ValorRem)
		, ValorEncargoReduzido = TaxaEmpresa / 100 * SUM(ValorRem)
		, ValorEncargoNormal = TaxaNormal / 100 * SUM(ValorRem)
        , TaxaEmpresa, TaxaNormal
		, ValorRem = SUM(ValorRem)
        , Linhas = SUM(CASE WHEN Act = 1 AND TaxaEmpresa < TaxaNormal THEN 1 ELSE 0 END), Grp = 0
FROM (
		SELECT CSS.TaxaEmpresa
			 , TaxaNormal = IsNull((SELECT TOP 1 SSD.PercEmpresa
						FROM SegSocialDescontos SSD
						WHERE SSD.SegSocial = CSS.SegSocial AND SSD.DataAplicacao <= CONVERT(DATETIME, CAST(DataRemuneracao + '01' AS NVARCHAR(8)), 112) 
						ORDER BY DataAplicacao DESC), CSS.TaxaEmpresa)
			 , CSS.ValorRem
			 , CSS.TaxaFuncionario
			 , Act = 1
		FROM CadastroSegSocial CSS
		WHERE CSS.Ano = {0} AND CSS.MesMapa = '{0:0000}{1:00}'
			  AND CAST(CSS.DataRemuneracao AS int) > CAST('202007' AS int)
		UNION ALL
		SELECT CSS.TaxaEmpresa
			 , CSS.TaxaEmpresa
			 , CSS.ValorRem
			 , CSS.TaxaFuncionario
			 , Act = 0
		FROM CadastroSegSocial CSS
		WHERE CSS.Ano = {0} AND CSS.MesMapa = '{0:0000}{1:00}'
			 AND CAST(CSS.DataRemuneracao AS int) <=  CAST('202007' AS int)
	) T 
GROUP By TaxaEmpresa, TaxaNormal, TaxaFuncionario
) T GROUP By Grp
";
            // The outer GROUP BY on the constant Grp folds everything into one row per company. A
            // company with no rows for the month therefore adds no line.
            var result = new List<LinhaGerarDR>();

            var countCompanies = parameters.Companies.Count();

            decimal percentagemAtual = 0;
            var refPercentagemAtual = (decimal)100 / countCompanies;

            var sbAvisos = new StringBuilder();

            foreach (var company in parameters.Companies)
            {
                try
                {
                    // Only the year {0} and month {1} are substituted; {0} also feeds the padded
                    // year in MesMapa.
                    var dataTable = this.GetData(company.Codigo, String.Format(query, parameters.Ano, parameters.Mes));

                    foreach (DataRow r in dataTable.Rows)
                    {
                        var l = new LinhaGerarDR()
                        {
                            Company = company,
                            Funcionario = Convert.ToDouble(r["Funcionario"]),
                            TotalRem = Convert.ToDouble(r["TotalRem"]),
                            EncargoReduzido = Convert.ToDouble(r["EncargoReduzido"]),
                            EncargoNormal = Convert.ToDouble(r["EncargoNormal"]),
                            TotalReduzido = Convert.ToDouble(r["TotalReduzido"]),
                            TotalNormal = Convert.ToDouble(r["TotalNormal"]),
                            NumLinhasReduzidas = Convert.ToInt32(r["LinhasReduzidas"])
                        };
                        result.Add(l);
                    }

                    // Progress advances only after a company's rows were read successfully, so
                    // failed companies leave a gap in the reported percentage.
                    percentagemAtual += refPercentagemAtual;
                    if (progress != null)
                    {
                        progress(this, new ProgressChangedEventArgs((int)percentagemAtual, company.Codigo));
                    }
                    if (cancelArgs != null && cancelArgs.Cancel)
                    {
                        throw new OperationCanceledException();
                    }
                }
                catch (OperationCanceledException) { throw; }
                catch (Exception ex)
                {
                    // A failure becomes one warning line for that company, and the remaining
                    // companies are still read.
                    sbAvisos.AppendLine(string.Format("Ocorreu um erro ao ler os dados para a empresa {0}: {1}.", company.Codigo, ex.Message));
                }
            }

            avisos = sbAvisos.ToString();

            return result;
        }

    }
}
